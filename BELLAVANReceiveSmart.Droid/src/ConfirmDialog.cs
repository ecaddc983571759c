/*
 * Yes/no dialog fragment: Message and both actions are set on the instance before Show, and either
 * action may be left null, in which case its button only closes the dialog.
 */
using System;
using Android.App;
using Android.OS;
using DialogFragment = Android.Support.V4.App.DialogFragment;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public class ConfirmDialog : DialogFragment
	{
		public string Message { get; set; }
		public Action ConfirmAction { get; set; }
		public Action CancelAction { get; set; }

		public static ConfirmDialog Create()
		{
			return new ConfirmDialog();
		}

		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			return new AlertDialog.Builder(Activity)
				.SetMessage(Message)
				.SetPositiveButton(Resource.String.yes, (sender, e) => ConfirmAction?.Invoke())
				.SetNegativeButton(Resource.String.no, (sender, e) => CancelAction?.Invoke())
				.Create();
		}
	}
}

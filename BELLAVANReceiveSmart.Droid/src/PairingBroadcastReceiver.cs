using System;
using Android.Content;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public class PairingBroadcastReceiver : BroadcastReceiver
	{
		public event EventHandler<PairingEventArgs> OnReceiveMessage;

		public PairingBroadcastReceiver()
		{
		}

		/// <summary>
		/// Only the NotifyErrorMessage action fills Error. Any other action yields args with
		/// IsCompleted true.
		/// </summary>
		public override void OnReceive(Context context, Intent intent)
		{
			var args = new PairingEventArgs();
            if (intent.Action.Contains("com.dicom.mobile.barcodescanner.NotifyErrorMessage"))
			{
				args.Error = intent.GetStringExtra("com.dicom.mobile.barcodescanner.ErrorMessage");
			}

			if (OnReceiveMessage.IsNotNull())
				OnReceiveMessage(this, args);
		}
	}
}

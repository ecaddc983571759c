/*
 * Small view helpers: bool to visibility (false gives Gone, not Invisible), dp to pixels by screen
 * density, and setting a TextView's text by id.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public static class ViewExtensions
	{
		public static ViewStates ToViewState(this bool visible)
		{
			return visible ? ViewStates.Visible : ViewStates.Gone;
		}

		public static float ToPx(this float dp, Context context)
		{
			// At density 2.0, 16 dp gives 32 px.
			return dp * context.Resources.DisplayMetrics.Density;
		}

		public static void SetText(this View view, int id, string text)
		{
			view.FindViewById<TextView>(id).Text = text;
		}

		public static void SetText(this Activity activity, int id, string text)
		{
			activity.FindViewById<TextView>(id).Text = text;
		}
	}
}

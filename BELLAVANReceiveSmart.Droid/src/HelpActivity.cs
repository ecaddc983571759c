/*
 * Help screen with a fixed layout and title; back and the up button leave through the router as
 * the base class does.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	[Activity(Theme = "@style/Dicom.Theme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class HelpActivity : BaseAppCompatActivity
	{
		protected override int LayoutId => Resource.Layout.activity_help;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			Title = GetString(Resource.String.help);
		}
	}
}

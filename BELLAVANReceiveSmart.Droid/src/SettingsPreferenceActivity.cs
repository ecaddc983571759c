/*
 * Shows one settings page chosen by the "SettingsOptions" intent extra. The fragment from
 * SettingFragmentsFactory goes into the base layout's fragment container, and the page title is
 * taken from it.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	[Register("dicom.express.monodroid.SettingsPreferenceActivity")]
	[Activity(Theme = "@style/Dicom.Theme.Settings", ScreenOrientation = ScreenOrientation.Portrait)]
	public class SettingsPreferenceActivity : BaseAppCompatActivity
	{
        protected override int LayoutId => Resource.Layout.activity_empty;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			this.Icon = this.Resources.GetDrawable(Resource.Drawable.ic_settings);
			 
			var stringExtra = this.Intent.GetStringExtra ("SettingsOptions");
			// Enum.Parse accepts the member name or its number, so "Settings" and "1" both select
			// Settings; a missing or unknown value throws.
			var settingsOptions = (SettingsOptions)Enum.Parse (typeof(SettingsOptions), stringExtra);
			var fragment = SettingFragmentsFactory.Create (this, settingsOptions);
			                                                                                
			Title = fragment.Title;
			this.FragmentManager.BeginTransaction ()
				.Replace (FragmentId, fragment)
				.Commit ();
        }
    }
}

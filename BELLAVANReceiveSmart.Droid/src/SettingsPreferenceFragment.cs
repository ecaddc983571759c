/*
 * The general settings page, titled with the menu_setting string and built from the preferences
 * XML resource.
 */
using Android.App;
using Android.OS;
using Android.Preferences;
using CALMENO.Mobile.Routing;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public class SettingsPreferenceFragment : SettingsFragment
	{
        private PreferenceScreen btnLanguage;
		private string locale;
        public SettingsPreferenceFragment (Activity context)
		{
            Title = context.GetString(Resource.String.menu_setting);
        }

		public override void OnCreate (Bundle savedInstanceState)
		{
            // Delegates to the SettingsFragment overload, which runs the base OnCreate before
            // adding the preferences.
            OnCreate(Resource.Xml.preferences, savedInstanceState);
		}
	}
}

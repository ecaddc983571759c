/*
 * Base for settings pages: a PreferenceFragment with a Title and an OnCreate overload that loads
 * the given preferences XML after the base setup.
 */
using Android.Graphics;
using Android.OS;
using Android.Preferences;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public class SettingsFragment : PreferenceFragment
	{
		public string Title { get; set; }

        public void OnCreate(int xmlId, Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            AddPreferencesFromResource(xmlId);
        }
    }
}

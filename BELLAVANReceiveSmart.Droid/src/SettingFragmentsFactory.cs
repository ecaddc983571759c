/*
 * Maps a SettingsOptions value to its preferences fragment; only Settings has one, and every other
 * option yields null.
 */
using Android.App;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public class SettingFragmentsFactory
	{
		public static SettingsFragment Create (Activity context, SettingsOptions option)
		{
			SettingsFragment controller = null;
			if (option == SettingsOptions.Settings) 
			{
				controller = new SettingsPreferenceFragment (context);
			}
			return controller;
		}
	}
}

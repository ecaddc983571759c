/*
 * Reads, writes and removes string values in the app-wide private preferences file, using the
 * application context so callers need no activity.
 */
using Android.Content;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public static class SharedPreferences 
	{
		const string APP_SHARED_PREFERENCES = "DICOM_SHARED_PREFERENCES";

		public static void SetString(string key, string value)
		{
			var preferences = BELLAVANReceiveSmartApp.Context.GetSharedPreferences(APP_SHARED_PREFERENCES, FileCreationMode.Private);
			var editor = preferences.Edit();
			editor.PutString(key, value);
			// Commit writes synchronously, so the value is on disk when SetString returns.
			editor.Commit();
		}

		public static string StringForKey(string key)
		{
			var preferences = BELLAVANReceiveSmartApp.Context.GetSharedPreferences(APP_SHARED_PREFERENCES, FileCreationMode.Private);
			// A missing key yields null.
			return preferences.GetString(key, null);
		}

		public static void RemoveKey(string key)
		{
			var preferences = BELLAVANReceiveSmartApp.Context.GetSharedPreferences(APP_SHARED_PREFERENCES, FileCreationMode.Private);
			var editor = preferences.Edit();
			editor.Remove(key);
			editor.Commit();
		}

	}
}

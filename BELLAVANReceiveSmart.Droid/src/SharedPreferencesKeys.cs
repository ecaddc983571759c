/*
 * Key names for the app-wide preferences; LOGIN_KEY holds the token that SplashScreen restores.
 */
namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public static class SharedPreferencesKeys
	{
		public const string LOGIN_KEY = "DICOM_LOGIN_KEY";
	}
}

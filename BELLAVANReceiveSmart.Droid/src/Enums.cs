/*
 * Enumerations for how an entry was made and which settings page to open.
 */
namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public enum EntryType
	{
		Unspecified = -1,
		Keyboard = 1,
		Scanner = 2,
		Batch = 3
	}

	public enum SettingsOptions
	{
		Settings = 1,
		Language = 2,
	}
}

/*
 * Edits the host Bluetooth address stored under "HostAddress" in the private "Bluetooth"
 * preferences file, which BluetoothPairActivity reads before pairing. The field starts with the
 * saved value. The settings link opens the system device status screen, and when the user comes
 * back, the clipboard text is pasted into the field. Save stores the field text as typed and
 * closes the screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	[Activity(Theme = "@style/Dicom.Theme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EditHostAddressActivity : BaseAppCompatActivity
    {
		EditText etMacAddress;
		bool SettingsClicked;

		protected override int LayoutId => Resource.Layout.activity_edit_host_address;
		protected override int? OptionMenuId => Resource.Menu.save;
       

		protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
			
			etMacAddress = FindViewById<EditText>(Resource.Id.et_mac_address);
			etMacAddress.Text = GetFromSharedPreferences();

			FindViewById<TextView>(Resource.Id.settings_text).Click += OnSettingsClick;
		}

		void OnSettingsClick(object sender, System.EventArgs e)
		{
			SettingsClicked = true;
			Intent i = new Intent (); 
			i.SetAction ("android.intent.action.MAIN");
			i.SetComponent (new ComponentName ("com.android.settings", "com.android.settings.deviceinfo.Status"));
			StartActivity (i);
		}

		protected override void OnResume()
		{
			// The flag limits pasting to the resume that follows the settings link. It is cleared
			// on every resume, so later returns keep the user's edits.
			if (SettingsClicked) { 
				ClipboardManager clipboard = (ClipboardManager) GetSystemService(Context.ClipboardService);
				etMacAddress.Text = clipboard.Text;	
			}
			SettingsClicked = false;
			base.OnResume ();
		}

		string GetFromSharedPreferences()
		{
			var prefs = this.GetSharedPreferences("Bluetooth", FileCreationMode.Private);
			return prefs.GetString("HostAddress", string.Empty);
		}

		void AddToSharedPreferences()
		{
			var prefs = this.GetSharedPreferences("Bluetooth", FileCreationMode.Private);
			var edit = prefs.Edit();
			edit.PutString("HostAddress", etMacAddress.Text);
			// Apply updates the in-memory preferences at once and writes to disk in the
			// background, so BluetoothPairActivity sees the new value immediately.
			edit.Apply();
		}
       
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.btn_save:
					AddToSharedPreferences();
					Finish();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}

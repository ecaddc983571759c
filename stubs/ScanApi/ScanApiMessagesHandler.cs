// Stand-in of the scanner's Java library (com.dicom.mobile.barcodescanner.ScanApiMessagesHandler) and the scanner.
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Java.Interop;

namespace ScanApi
{
	[JavaClass("com/dicom/mobile/barcodescanner/ScanApiMessagesHandler")]
	public class MessagesHandler
	{
		const string P = "com.dicom.mobile.barcodescanner.";
		public const string NOTIFY_SCANPI_INITIALIZED = P + "NotifyScanApiInitialized";
		public const string NOTIFY_EZ_PAIR_COMPLETED = P + "NotifyEzPairCompleted";
		public const string NOTIFY_ERROR_MESSAGE = P + "NotifyErrorMessage";
		public const string NOTIFY_DECODED_DATA = P + "NotifyDecodedData";
		public const string STOP_EZ_PAIR = P + "StopEzPair";
		public const string EXTRA_ERROR_MESSAGE = P + "ErrorMessage";
		public const string EXTRA_DECODEDDATA = P + "DecodedData";
		public const string EXTRA_DEVICENAME = P + "DeviceName";

		readonly Application application;
		readonly StopReceiver receiver;
		bool initialized;
		string pending;

		public MessagesHandler(Application application)
		{
			this.application = application;
			receiver = new StopReceiver { Handler = this };
		}

		public void initizalize()
		{
			if (!initialized) {
				Android.Stubs.Device.ScannerRead += OnScannerRead;
				application.RegisterReceiver(receiver, new IntentFilter(STOP_EZ_PAIR));
				initialized = true;
			}
			Send(NOTIFY_SCANPI_INITIALIZED, null, null);
		}

		public void pairDevice(string device, string hostAddress)
		{
			var bonded = BluetoothAdapter.DefaultAdapter?.BondedDevices.FirstOrDefault(d => d.Name == device || d.Address == device);
			if (hostAddress == null || !Regex.IsMatch(hostAddress, "^[0-9A-Fa-f]{12}$"))
				Send(NOTIFY_ERROR_MESSAGE, EXTRA_ERROR_MESSAGE, "The host address must be 12 hexadecimal digits: " + hostAddress);
			else if (bonded == null)
				Send(NOTIFY_ERROR_MESSAGE, EXTRA_ERROR_MESSAGE, "The scanner " + device + " is not paired with this device");
			else {
				var name = pending = bonded.Name;
				new Handler(Looper.MainLooper).PostDelayed(() => {
					if (pending == name) {
						pending = null;
						Send(NOTIFY_EZ_PAIR_COMPLETED, EXTRA_DEVICENAME, name);
					}
				}, 500);
			}
		}

		public void destory()
		{
			if (initialized) {
				Android.Stubs.Device.ScannerRead -= OnScannerRead;
				application.UnregisterReceiver(receiver);
				initialized = false;
			}
			pending = null;
		}

		void OnScannerRead(string code)
		{
			if (application.ApplicationContext == application)
				Send(NOTIFY_DECODED_DATA, EXTRA_DECODEDDATA, code);
			else
				destory();
		}

		void Send(string action, string extra, string value)
		{
			var intent = new Intent(action);
			if (extra != null)
				intent.PutExtra(extra, value);
			application.SendBroadcast(intent);
		}

		class StopReceiver : BroadcastReceiver
		{
			public MessagesHandler Handler;

			public override void OnReceive(Context context, Intent intent) => Handler.pending = null;
		}
	}
}

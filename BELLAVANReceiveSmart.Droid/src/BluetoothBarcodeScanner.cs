/*
 * Init creates the scanner library's message handler, registers one receiver for decoded-data and
 * error broadcasts on the application context, then initialises the handler; Stop undoes both.
 * Each broadcast becomes one OnScanResult event carrying either patched, checked barcode data or
 * an exception.
 */
using System;
using Android.Content;
using Com.Dicom.Mobile.Barcodescanner;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	/// <summary>
	/// The app-wide Bluetooth scanner: its library reports through broadcasts, which are turned into
	/// OnScanResult.
	/// </summary>
	public class BluetoothBarcodeScanner
	{
		ScanApiMessagesHandler handler;
		ScanReceiver receiver;

		public event EventHandler<BarcodeScanEventArgs> OnScanResult;

		public void Init()
		{
			handler = new ScanApiMessagesHandler(BELLAVANReceiveSmartApp.Instance);
			receiver = new ScanReceiver(OnReceive);
			// The same receiver is registered under two filters, so the single UnregisterReceiver
			// in Stop removes it for both.
			BELLAVANReceiveSmartApp.Context.RegisterReceiver(receiver, new IntentFilter(ScanApiMessagesHandler.NotifyDecodedData));
			BELLAVANReceiveSmartApp.Context.RegisterReceiver(receiver, new IntentFilter(ScanApiMessagesHandler.NotifyErrorMessage));
			handler.Initizalize();
		}

		public void Pair(string deviceName, string hostAddress)
		{
			handler.PairDevice(deviceName, hostAddress);
		}

		public void Stop()
		{
			BELLAVANReceiveSmartApp.Context.UnregisterReceiver(receiver);
			handler.Destory();
		}

		void OnReceive(Intent intent)
		{
			var args = new BarcodeScanEventArgs();
			if (intent.Action == ScanApiMessagesHandler.NotifyDecodedData)
			{
				args.Data = Barcode.PatchBarcode(intent.GetStringExtra(ScanApiMessagesHandler.ExtraDecodeddata));
				// Validity is judged for EntryType.Scanner; an invalid scan is still raised, with
				// IsValid false, and left to subscribers.
				args.IsValid = Barcode.IsValidBarcode(args.Data, EntryType.Scanner);
			}
			else
			{
				// Any action other than decoded data is treated as an error message.
				args.Error = new Exception(intent.GetStringExtra(ScanApiMessagesHandler.ExtraErrorMessage));
			}
			OnScanResult?.Invoke(this, args);
		}

		class ScanReceiver : BroadcastReceiver
		{
			readonly Action<Intent> received;

			public ScanReceiver(Action<Intent> received)
			{
				this.received = received;
			}

			public override void OnReceive(Context context, Intent intent)
			{
				received(intent);
			}
		}
	}
}

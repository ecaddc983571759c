/*
 * Shows a spinner dialog for the span of a scanner pairing. Starting the dialog asks the app's
 * Bluetooth scanner to pair the chosen device with the host, and stopping it broadcasts
 * StopEzPair.
 */
using System;
using Android.App;
using Android.Content;
using Com.Dicom.Mobile.Barcodescanner;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public class PairingProgress : ProgressDialog
	{
		BluetoothDevice device;
        string hostAddress;

		/// <summary>
		/// BluetoothPairActivity passes hostAddress with its colons already stripped.
		/// </summary>
		public PairingProgress(Context context, BluetoothDevice device, string hostAddress) : base(context)
		{
            this.hostAddress = hostAddress;
            this.device = device;

			this.SetTitle(Resource.String.pairing);
            string message = context.GetString(Resource.String.pairing_message);
            this.SetMessage(message);
            SetProgressStyle(ProgressDialogStyle.Spinner);
		}

        /// <summary>
        /// Pairing starts each time the dialog starts.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            // Only the device name is sent, not its address.
            BELLAVANReceiveSmartApp.BluetoothScanner.Pair(device.Name, hostAddress);  
		}

		protected override void OnStop()
        {
            base.OnStop();
			// StopEzPair is broadcast whenever the dialog stops, whether or not pairing finished.
			var stopIntent = new Intent(ScanApiMessagesHandler.StopEzPair);
            Context.SendBroadcast(stopIntent);
		}
	}
}

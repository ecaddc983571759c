/*
 * Turns the scanner's pairing broadcasts into OnReceiveMessage events that carry a
 * PairingEventArgs.
 */
using System;
using Android.Content;
using Com.Dicom.Mobile.Barcodescanner;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public class PairingBroadcastReceiver : BroadcastReceiver
	{
		public event EventHandler<PairingEventArgs> OnReceiveMessage;

		public PairingBroadcastReceiver()
		{
		}

		public override void OnReceive(Context context, Intent intent)
		{
			var args = new PairingEventArgs();
            // Only the error action fills Error. Any other action leaves it null, which
            // PairingEventArgs reports as completed.
            if (intent.Action.Contains(ScanApiMessagesHandler.NotifyErrorMessage))
			{
				args.Error = intent.GetStringExtra(ScanApiMessagesHandler.ExtraErrorMessage);
			}

			if (OnReceiveMessage.IsNotNull())
				OnReceiveMessage(this, args);
		}
	}
}

/*
 * Starts the camera scanner activity and relays its static barcode callback to this instance's
 * BarcodeScanned event. IsStarted guards Start so the handler is subscribed once. OnFinish undoes
 * the subscription and runs either from Stop or from ScanditActivity's OnDestroy.
 */
using System;
using Android.App;
using Android.Content;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public class ScanditScanner
	{
		public event EventHandler<BarcodeScanEventArgs> BarcodeScanned;

        Activity activity;
	    public bool IsStarted { get; set; }
        public string TopText { get; set; }
        public ScanditScanner(Activity activity)
        {
            this.activity = activity;
        }

		public void Start()
		{
			if (!IsStarted)
			{
				var intent = new Intent(activity, typeof(ScanditActivity));
				intent.PutExtra("TopText", TopText);
				intent.AddFlags(ActivityFlags.NewTask);
				activity.StartActivity(intent);
				ScanditActivity.OnBarcodeScanned += OnBarcodeScanned;
				ScanditActivity.OnFinish = OnFinish;
				IsStarted = true;
			}
		}

		public void Stop()
		{
			if (IsStarted)
			{
				// OnFinish runs before the activity is finished, so OnDestroy then finds
				// ScanditActivity.OnFinish null and does not repeat it.
				OnFinish();
				ScanditActivity.Stop();
			}
		}

		public void OnFinish()
		{
			IsStarted = false;
			ScanditActivity.OnBarcodeScanned -= OnBarcodeScanned;
			ScanditActivity.OnFinish = null;
		}

		public void SetIsValidWayBill(string wayBill)
        {
			if (IsStarted)
			{
				ScanditActivity.WaybillsAdapter.Add(wayBill);
			}
		}

		void OnBarcodeScanned(BarcodeScanEventArgs args)
		{
			if (BarcodeScanned != null)
				BarcodeScanned(this, args);
		}

		public void ConfirmAction(Action confirmAction, Action cancelAction, string message)
		{
			ScanditActivity.ConfirmAction(confirmAction, cancelAction, message);
		}

	}
}

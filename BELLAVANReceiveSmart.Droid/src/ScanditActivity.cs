/*
 * Hosts a full-screen Scandit camera picker that reads Code 128 barcodes and lists accepted
 * waybills over the camera view. It talks to the rest of the app through static members.
 * OnBarcodeScanned receives each newly recognized code, and WaybillsAdapter takes accepted codes.
 * OnFinish runs on destroy, while Stop, SupportManager and ConfirmAction reach the live instance.
 * With one static instance field, these assume a single live scanner screen.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Dicom.BELLAVANReceiveSmart.Services;
using Java.Util;
using ScanditBarcodePicker.Android;
using ScanditBarcodePicker.Android.Recognition;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	[Activity(Label = "Camera Scanner", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ScanditActivity : FragmentActivity, IOnScanListener
	{
		private const string API_KEY = "YOUR_SCANDIT_LICENSE_KEY";

		public static Action<BarcodeScanEventArgs> OnBarcodeScanned;
		public static Action OnFinish { get; set; }
		
		static ScanditActivity instance;

		ImageView ivFlash;
		TextView lblDone;
		bool torchOn;

		BarcodePicker picker;
		public static BarcodeListAdapter WaybillsAdapter { get; set; }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			ScanditLicense.AppKey = API_KEY;

			var settings = ScanSettings.Create();
			settings.SetSymbologyEnabled(ScanditBarcodePicker.Android.Recognition.Barcode.SymbologyCode128, true);
			// Repeated reads of the same code are filtered for 2000 ms.
			settings.CodeDuplicateFilter = 2000;

			settings.WorkingRange = 1;
			settings.Force2dRecognitionEnabled = false;
			// Recognition is limited to a band across the full width and the middle fifth of the
			// height, from 40% to 60%.
			settings.SetActiveScanningArea(1,new RectF(0f,0.4f,1f,0.6f)); 
			
			picker = new BarcodePicker(this, settings);
			picker.SetOnScanListener(this);
			picker.OverlayView.SetBeepEnabled(false);
			picker.OverlayView.SetGuiStyle(ScanOverlay.GuiStyleLaser);
			
			picker.OverlayView.SetCameraSwitchVisibility(ScanOverlay.CameraSwitchNever);
			picker.OverlayView.SetTorchEnabled(false);

            // The overlay must be inflated before the lookups below, because txt_topText,
            // lvWayBills, btnFlash and lblDone live in picker_layout.
            ApplyCustomOverlay();
            FindViewById<TextView>(Resource.Id.txt_topText).Text = Intent.GetStringExtra("TopText");

            WaybillsAdapter = new BarcodeListAdapter(this);
			FindViewById<ListView>(Resource.Id.lvWayBills).Adapter = WaybillsAdapter;

			ivFlash = FindViewById<ImageView>(Resource.Id.btnFlash);
			ivFlash.Click += OnFlashClick;

			lblDone = FindViewById<TextView>(Resource.Id.lblDone);
			lblDone.Click += OnStopScan;
			// Set last, so the static helpers see the instance only once its views and adapter
			// exist.
			instance = this;
		}
		
		void ClearOverlay()
		{
			var overlayLayout = picker.OverlayView;
			int childCount = overlayLayout.ChildCount;

			for (int i = 0; i < childCount; i++)
				overlayLayout.GetChildAt(i).Visibility = ViewStates.Gone;

			picker.OverlayView.SetTorchEnabled(false);
		}

		void ApplyCustomOverlay()
		{	
			// SetContentView(picker) makes the camera fill the screen; picker_layout is then
			// stacked on the picker's own overlay.
			ActionBar.Hide();
			SetContentView(picker);
			var overlayLayout = picker.OverlayView;
			var content = LayoutInflater.From(this).Inflate(Resource.Layout.picker_layout, null, false);
			overlayLayout.AddView(content);
		}
		
        public void OnFlashClick(object sender, EventArgs e)
        {
			torchOn = !torchOn;
			picker.SwitchTorchOn(torchOn);
			var flashIcon = torchOn ? Resource.Drawable.ic_flash_active : Resource.Drawable.ic_flash_off;
			ivFlash.SetImageResource(flashIcon);
		}

		void OnStopScan(object sender, EventArgs e)
		{
			Stop();
		}

		public override void OnBackPressed()
		{
			Stop();
		}
		
		public static Android.Support.V4.App.FragmentManager SupportManager
		{
			get
			{
				// Only valid while an instance is live; with instance null this throws.
				return instance.SupportFragmentManager;
			}
		}

		public static void ConfirmAction(Action confirmAction, Action cancelAction, string message)
		{
			var dialog = ConfirmDialog.Create();
			dialog.ConfirmAction = confirmAction;
			dialog.CancelAction = cancelAction;
			dialog.Message = message;
			dialog.Show(SupportManager, "ConfirmDelete");
		}

		protected override void OnResume()
		{
			base.OnResume();
            torchOn = false;
			// The torch is off at the start of each resume, so the flag and icon are reset to
			// match.
			ivFlash.SetImageResource(Resource.Drawable.ic_flash_off);
			picker.StartScanning();
		}

		protected override void OnPause()
		{
			base.OnPause();
			GC.Collect();
			picker.StopScanning();
			picker.OverlayView.SetTorchEnabled(false);
			torchOn = false;
		}

		public void DidScan(IScanSession p0)
		{
			if (OnBarcodeScanned != null)
			{
				// The recognized codes are copied into a list before posting, so the UI-thread
				// loop works on its own copy after this callback returns.
				var codes = p0.NewlyRecognizedCodes.ToList();
				RunOnUiThread(() =>
				{
					foreach (var barcode in codes)
						OnBarcodeScanned?.Invoke(new BarcodeScanEventArgs(barcode.Data));
				});
			}
		}

		public void DidCancel()
		{
			
		}

		public void DidManualSearch(string p0)
		{

		}

		/// <summary>
		/// Finishes the live instance, if one exists.
		/// </summary>
		public static void Stop()
		{
			instance?.Finish();
		}
		
		protected override void OnDestroy()
		{
			instance = null;
			WaybillsAdapter = null;
			// ScanditScanner.OnFinish runs here, so its IsStarted flag and subscription are reset
			// even when the screen closes through Done or Back.
			if (OnFinish != null)
				OnFinish();
			picker.Dispose();
			picker = null;
			base.OnDestroy();
		}
	}
}

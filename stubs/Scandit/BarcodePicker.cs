// Stand-in of the camera scanning SDK: picker, overlay, settings, licence and listener; every licence key is refused.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using ScanditBarcodePicker.Android.Recognition;

namespace ScanditBarcodePicker.Android;

public static class ScanditLicense
{
	public static string AppKey { get; set; }
}

public class ScanSettings : Java.Lang.Object
{
	readonly HashSet<int> symbologies = new();
	readonly Dictionary<int, RectF> scanningAreas = new();
	public int CodeDuplicateFilter { get; set; }
	public int WorkingRange { get; set; }
	public bool Force2dRecognitionEnabled { get; set; }

	public static ScanSettings Create() => new();

	public void SetSymbologyEnabled(int symbology, bool enabled)
	{
		if (enabled) symbologies.Add(symbology); else symbologies.Remove(symbology);
	}

	public void SetActiveScanningArea(int orientation, RectF area) => scanningAreas[orientation] = area;
}

public interface IScanSession : IJavaObject
{
	IList<Barcode> NewlyRecognizedCodes { get; }
}

public interface IOnScanListener : IJavaObject
{
	void DidScan(IScanSession p0);
}

public class ScanOverlay : RelativeLayout
{
	public const int GuiStyleLaser = 1;
	public const int CameraSwitchNever = 0;
	bool beep, torch;
	int guiStyle, cameraSwitch;

	public ScanOverlay(Context context) : base(context) { }

	public void SetBeepEnabled(bool enabled) => beep = enabled;
	public void SetGuiStyle(int style) => guiStyle = style;
	public void SetCameraSwitchVisibility(int visibility) => cameraSwitch = visibility;
	public void SetTorchEnabled(bool enabled) => torch = enabled;
}

public class BarcodePicker : RelativeLayout
{
	readonly ScanSettings settings;
	IOnScanListener listener;
	public ScanOverlay OverlayView { get; }

	public BarcodePicker(Context context, ScanSettings settings) : base(context)
	{
		this.settings = settings;
		OverlayView = new ScanOverlay(context);
		AddView(OverlayView);
	}

	public void SetOnScanListener(IOnScanListener listener) => this.listener = listener;

	/// <summary>
	/// Does nothing in this stub; the real picker switches the camera torch on or off.
	/// </summary>
	public void SwitchTorchOn(bool on) { }

	/// <summary>
	/// Only shows a refusal toast and never calls the scan listener, whereas the real picker starts
	/// the camera and reports recognised codes.
	/// </summary>
	public void StartScanning()
	{
		var refusal = string.IsNullOrEmpty(ScanditLicense.AppKey) ? "no licence key is set" : "the licence key cannot be checked on this device";
		Toast.MakeText(Context, "Camera scanning refused: " + refusal, ToastLength.Long).Show();
	}

	public void StopScanning() { }
}

// Stand-in of the camera scanning SDK: a recognised barcode.
namespace ScanditBarcodePicker.Android.Recognition;

public class Barcode : Java.Lang.Object
{
	public const int SymbologyCode128 = 0x10;
	public string Data { get; }
}

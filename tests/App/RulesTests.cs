/*
 * Direct checks of the app's barcode rules and input filter, without booting the device:
 * normalising scanned codes, validity per entry type, and the upper-case filter.
 */
using Dicom.BELLAVANReceiveSmart.Droid;
using Dicom.BELLAVANReceiveSmart.Services;
using Xunit;

namespace Dicom.Tests.App
{
	public class RulesTests
	{
		[Fact]
		public void PatchBarcode_NormalisesScannedCodes()
		{
			Assert.Equal("", Barcode.PatchBarcode(null));
			// The leading letter is uppercased and the last character rewritten: h123456789 and
			// H12345678A both give H123456781, while H123456783 is kept.
			Assert.Equal("H123456781", Barcode.PatchBarcode("h123456789"));
			Assert.Equal("H123456783", Barcode.PatchBarcode("H123456783"));
			Assert.Equal("H123456781", Barcode.PatchBarcode("H12345678A"));
			// A leading ? becomes S in a nine-character code and 7 in an eleven-character one. A
			// code containing ~ gives an empty string, as null does.
			Assert.Equal("S12345678", Barcode.PatchBarcode("?12345678"));
			Assert.Equal("71234567890", Barcode.PatchBarcode("?1234567890"));
			Assert.Equal("", Barcode.PatchBarcode("P1~000011"));
		}

		[Fact]
		public void IsValidBarcode_KeyboardNeedsEightToFiftyCapitalsOrDigits_ScannerAKnownPattern()
		{
			Assert.True(Barcode.IsValidBarcode("P1000011", EntryType.Keyboard));
			Assert.False(Barcode.IsValidBarcode("P100001", EntryType.Keyboard));
			Assert.False(Barcode.IsValidBarcode("p1000011", EntryType.Keyboard));
			Assert.True(Barcode.IsValidBarcode("P1000011", EntryType.Scanner));
			// A scanner code must match a known pattern, so PP1000011X fails even though it is
			// made of capitals and digits.
			Assert.False(Barcode.IsValidBarcode("PP1000011X", EntryType.Scanner));
			Assert.False(Barcode.IsValidBarcode("", EntryType.Scanner));
		}

		[Fact]
		public void UpperCaseFilter_UppercasesAndDropsSpaces_RejectsTextWithoutLettersOrDigits()
		{
			var filter = new UpperCaseFilter();
			// Uppercases and drops the space in "a b-1" (5 characters) to give "AB-1". "- " has no
			// letter or digit, so it gives an empty string. Constructed with true, the filter
			// keeps spaces.
			Assert.Equal("AB-1", filter.FilterFormatted(new Java.Lang.String("a b-1"), 0, 5, null, 0, 0).ToString());
			Assert.Equal("", filter.FilterFormatted(new Java.Lang.String("- "), 0, 2, null, 0, 0).ToString());
			Assert.Equal("A B", new UpperCaseFilter(true).FilterFormatted(new Java.Lang.String("a b"), 0, 3, null, 0, 0).ToString());
		}
	}
}

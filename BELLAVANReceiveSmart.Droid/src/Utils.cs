/*
 * Input filters for Android text fields and helpers for waybill barcodes. Each filter sees every
 * edit before it reaches its field and either keeps it, replaces it or drops it. One filter allows
 * amounts with at most two decimals, and the other upper-cases letter-and-digit input. Barcode
 * normalizes raw scanned text and validates waybills, with a looser rule for typed entries.
 */
using Android.Text;
using Java.Lang;
using System;
using System.Linq;
using Android.Util;
using Android.Runtime;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.Globalization;
using Newtonsoft.Json;
using CALMENO.Mobile.Routing;
using Dicom.BELLAVANReceiveSmart.Services;
using Android.Graphics;
using Android.Content;
using Environment = System.Environment;
using PCLStorage;
using UniversalImageLoader.Core;
using Android.Views;

namespace Dicom.BELLAVANReceiveSmart.Droid {
	/// <summary>
	/// Preserve keeps the members from being removed by the linker, since Android calls
	/// FilterFormatted from Java.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class CurrencyFormatInputFilter : Java.Lang.Object, Android.Text.IInputFilter {
		/// <summary>
		/// Accepts "0", or an integer without a leading zero, optionally followed by a point and up
		/// to two digits: "12." and "0.5" pass, while "012" and "12.345" fail.
		/// </summary>
		const string CurrencyRegex = @"^(0|[1-9]+[0-9]*)(\.[0-9]{0,2})?$";

		public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend) {
			try {
				// A deletion passes an empty source, so CharAt(0) throws and the catch lets the
				// edit through unchanged.
				var inputChar = source.CharAt(0);
				if (Char.IsNumber(inputChar) || inputChar == '.') {
					// The new text is appended to the end of the current text rather than inserted
					// at dstart. Returning null keeps the input as typed.
					var total = dest.IsNotNull() ? dest.ToString() + source.ToString() : source.ToString();
					// A second point cuts the text back to before the first point: "12.5" plus "."
					// gives "12.5.", which is checked as "12" and passes.
					if (total.Count(x => x == '.') > 1) {
						total = total.Substring(0, total.IndexOf('.'));
					}
					// Text that is not an amount with up to two decimals rejects the input.
					if (!string.IsNullOrEmpty(total) && !Regex.IsMatch(total, CurrencyRegex)) {
						return new Java.Lang.String(string.Empty);
					}
				}
			} catch (System.Exception) {
			}
			return null;
		}
	}

	[Preserve(AllMembers = true)]
	public class UpperCaseFilter : Java.Lang.Object, Android.Text.IInputFilter {
		bool allowSpace;

		public UpperCaseFilter(bool allowSpace = false) {
			this.allowSpace = allowSpace;
		}

		public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend) {
			try {
				// One letter, digit or allowed whitespace is enough for the whole span to be
				// returned upper-cased: "ab-1" becomes "AB-1", and without allowSpace "a b"
				// becomes "AB".
				for(int i = start; i < end; i++) {
					char c = source.CharAt(i);
					if(Char.IsLetter(c) || Char.IsDigit(c) || this.allowSpace && Char.IsWhiteSpace(c)) {
						char[] buffer = new char[(end - start)];
						TextUtils.GetChars(source, start, end, buffer, 0);
						string output = new string(buffer).ToUpper();
						if(!this.allowSpace) {
							output = output.Replace(" ", string.Empty);
						}
						return new Java.Lang.String(output);
					}
				}
			} catch (System.Exception) {
			}
			// A span with none of those characters is dropped. For a deletion the span is empty,
			// so this empty result leaves the deletion as it is.
			return new Java.Lang.String(string.Empty);
		}
	}

	public sealed class Barcode {
		private Barcode() {
		}

		public static string PatchBarcode(string barcode) {
			if (string.IsNullOrEmpty(barcode)) {
				return string.Empty;
			}
			string result = barcode.ToUpper();
			// For 10-character codes starting H, M or R, a last character outside 1–4 becomes "1",
			// e.g. "H123456789" becomes "H123456781".
			if (result.Length == 10 && (result.StartsWith("H", StringComparison.Ordinal) || result.StartsWith("M", StringComparison.Ordinal) || result.StartsWith("R", StringComparison.Ordinal))) {
				// A non-digit last character fails to parse and leaves checkDigit at 0, so it is
				// also replaced with "1".
				short.TryParse(result.Substring(9, 1), NumberStyles.None, CultureInfo.InvariantCulture, out short checkDigit);
				if (checkDigit < 1 || checkDigit >= 5) {
					result = result.Substring(0, 9) + "1";
				}
			}
			// A leading "?" becomes "S" in 9-character codes and "7" in 11-character codes, so
			// "?12345678" becomes "S12345678".
			if (result.Length == 9 && result.StartsWith("?", StringComparison.Ordinal)) {
				result = "S" + result.Substring(1);
			}
			if (result.Length == 11 && result.StartsWith("?", StringComparison.Ordinal)) {
				result = "7" + result.Substring(1);
			}
			if (result.Contains("~")) {
				result = string.Empty;
			}
			return result;
		}

		public static bool IsValidBarcode(string waybill, EntryType entryType) {
			// Typed entries only need 8 to 50 upper-case letters or digits. A lower-case letter
			// fails, so typed text has to be upper-cased already.
			if (entryType == EntryType.Keyboard) {
				return waybill != null && waybill.Length >= 8 && waybill.Length <= 50 && Regex.IsMatch(waybill, ManualAddBarcodeRegEx);
			}
			if (string.IsNullOrEmpty(waybill)) {
				return false;
			}
			// Other entries must match at least one pattern below. "B1234567890" matches the
			// B-plus-ten-digits pattern, while the six-character "H12345" matches none.
			return BarcodeRegEx.Any(pattern => Regex.IsMatch(waybill, pattern));
		}

		static readonly string ManualAddBarcodeRegEx = "^[A-Z0-9]*$";
		static readonly string[] BarcodeRegEx = new[] {
			@"^[A-Z1-9][0-9]{6,10}$"
			,@"^[AB7][0-9]{7}[0-6]-[0-9]{2}$"
			,@"^[A-Z][0-9]{6}[A-Z][A-Z0-9]?$"
			,@"^ABB[0-9]{9}$"
			,@"^KA[AB][0-9]{9}$"
			,@"^UIL[0-9]{7}$"
			,@"^KAF[0-9]{9}$"
			,@"^0000062461[0-9]{10}$"
			,@"^LOR00[68][0-9]{11}$"
			,@"^LOR[0-9]{17}$"
			,@"^[A-Z1-9][0-9]{8}[ ][0-9]$"
			,@"^BMS[0-9]{7}$"
			,@"^BMS[0-9]{9}$"
			,@"^DICE[0-9]{8}$"
			,@"^LIV[0-9]{8}$"
			,@"^[A-Z1-9][0-9]{10}0$"
			,@"^0[0-9]{9}$"
			,@"^ISY0[0-9]{10}$"
			,@"^10[0-9]{4}$"
			,@"^B[0-9]{10}$"
			,@"^DIC[0-9]{9}$"
			,@"^DEX[0-9]{15}$"
			,@"^DEX[0-9]{21}$"
            ,@"^DLC[0-9]{8}$"
            ,@"^(CALOG|CENTI|DEXSS|DSTCM|EVCOR|FAREL|GLGIX|IMGNE|INHSE|LOGTE|LOREA|PBWES|SCANC|TECHL|TECSY|WILLM|WISL_)[0-9]{21}$"
            ,@"^7[0-9]{11}$"
            ,@"^LOR9[0-9]{11}$"
            ,@"^[AB7][0-9]{7}[0-6]-[0-9]$" //Medical Records
            ,@"^J[A-Z0-9]{8}[0-9]{3}$"
            ,@"^[A-Z]{2}[0-9]{7,9}$"
            ,@"^[A-Z]{2}[0-9]{8}[AB]$"
		};
	}
}

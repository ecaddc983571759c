/*
 * Tests of the pieces screen while a shipment is being received. They cover typed and
 * Bluetooth-scanned piece numbers, pieces from other shipments, rescans limited to missing pieces,
 * the camera scanner, no-label pieces, photos on a piece and removing added pieces. Each test
 * boots its own DeviceSession, logs in and opens a shipment. It then checks the screen text and
 * the toasts and sounds logged since the session began.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using Android.Graphics;
using Android.Stubs;
using Dicom.BELLAVANReceiveSmart.Droid;
using Dicom.BELLAVANReceiveSmart.Services;
using Xunit;

namespace Dicom.Tests.App
{
	public class ReceivingTests
	{
		[Fact]
		public void TypedNumbers_CountListAndRefuseWhatDoesNotBelong()
		{
			using var app = new DeviceSession().LogIn().Open("S1000001");
			// The typed x1000011 is listed and counted as P1000011, so typed entry is normalised
			// before it is matched against the shipment.
			DeviceSession.Enter("x1000011");
			Assert.Contains("tvPieces: 1/4", app.Screen);
			Assert.Contains("tvLastScannedItem: P1000011", app.Screen);
			Assert.Contains("P1000011 | RECEIVED", app.Screen);

			DeviceSession.Enter("P1000021");
			Assert.Contains("dialog: P1000021 is not part of this shipment", app.Screen);
			Device.Ok();
			// Accepting the foreign piece raises the total from 4 to 5. It also attaches one other
			// transaction, for S1000002, that holds only that piece.
			Assert.Contains("tvPieces: 2/5", app.Screen);
			Assert.Contains("P1000021 | RECEIVED", app.Screen);
			var other = Assert.Single(BELLAVANReceiveSmartApp.Service.CurrentTransaction.OtherTransactions);
			Assert.Equal("S1000002", other.Shipment.ShipmentNumber);
			Assert.Equal("P1000021", Assert.Single(other.Pieces).Waybill);

			Device.Back();
			app.Open("S2000001");
			// In S2000001, which expects no pieces, a piece of S1000001 is refused with a toast
			// instead of the add dialog, and the count stays 0/0.
			DeviceSession.Enter("P1000012");
			Assert.Contains("toast: That barcode isn't part of this shipment", app.Log);
			Assert.Contains("tvPieces: 0/0", app.Screen);

			Device.Back();
			// Saving S1000001 straight to the server, with P1000014 not received, makes the
			// reopened shipment show P1000014 as MISSING. From then on only missing pieces are
			// accepted.
			using (var http = new HttpClient())
				http.PostAsync(app.Server.Url + "/247secure/jd_mobile_app.html?action=saveshipment&onlineid=" + WebApiService.Token +
					"&refnum=S1000001&parcelid=P1000011,P1000012,P1000013&notrecieved=P1000014", null).Result.EnsureSuccessStatusCode();
			app.Open("S1000001");
			Assert.Contains("P1000014 | MISSING", app.Screen);
			DeviceSession.Enter("P1000012");
			Assert.Contains("toast: Only missing items may be scanned", app.Log);
			DeviceSession.Enter("P1000014");
			Assert.Contains("P1000014 | RECEIVED", app.Screen);
		}

		[Fact]
		public void BluetoothScans_SoundGoodOrError()
		{
			using var app = new DeviceSession().LogIn().Open("S2000001");
			Device.Scan("P1000011");
			// A refused scan logs the error sound just before its toast.
			Assert.Equal(new[] { "sound: error", "toast: That barcode isn't part of this shipment" }, app.Log.TakeLast(2));
			Device.Scan("P2000011");
			// Screen lines start with "==", so they are skipped to reach the last sound or toast.
			Assert.Equal("sound: good", app.Log.Last(l => !l.StartsWith("==")));
			Assert.Contains("tvPieces: 1/1", app.Screen);
			// In S2000001, P2000011 is accepted as MISDIRECTED and counted as 1/1.
			Assert.Contains("P2000011 | MISDIRECTED", app.Screen);
		}

		[Fact]
		public void CameraIcon_OpensTheRefusingScannerThatDoneAndBackLeave()
		{
			using var app = new DeviceSession().LogIn().Open("S1000001");
			Device.Tap("imgCameraIcon");
			Assert.StartsWith("== ScanditActivity", app.Screen);
			Assert.Contains("txt_topText: Please scan all pieces for this shipment.", app.Screen);
			Assert.Contains(app.Log, l => l.StartsWith("toast: Camera scanning refused"));
			// Done and Back both return to the pieces screen.
			Device.Tap("lblDone");
			Assert.StartsWith("== ShipmentReconciliationActivity", app.Screen);
			Device.Tap("imgCameraIcon");
			Device.Back();
			Assert.StartsWith("== ShipmentReconciliationActivity", app.Screen);
		}

		[Fact]
		public void NoLabel_OpensThePieceScreenAndKeepsItsReferences()
		{
			using var app = new DeviceSession().LogIn().Open("S1000001");
			Device.Tap("btnNoLabel");
			Assert.StartsWith("== PieceDetailsActivity", app.Screen);
			// A piece added through the no-label button starts with the status UNLABELED PIECE.
			Assert.Contains("spStatuses: UNLABELED PIECE", app.Screen);
			Device.Type("etPackingSlip", "PS-2");
			Device.Type("etOtherRef", "OR-4");
			Device.Back();
			// The row shows the packing slip as its number. Its trailing count is the photos
			// taken, which reads 1/4 after one photo in the photo test.
			Assert.Contains("[0] status_no_label | PS-2 | UNLABELED PIECE | ic_camera | 0/4", app.Screen);
			// The no-label piece adds one to both the scanned count and the total.
			Assert.Contains("tvPieces: 1/5", app.Screen);

			Device.Item("lstPieces", 0);
			// Reopening the row shows the typed references kept; DUNS was never typed.
			Assert.Contains("etDuns: (DUNS)", app.Screen);
			Assert.Contains("etPackingSlip: PS-2", app.Screen);
			Assert.Contains("etOtherRef: OR-4", app.Screen);
		}

		[Fact]
		public void PieceDetails_StateNeedingPhotosTakesResizesAndRemovesThem()
		{
			using var app = new DeviceSession().LogIn().Open("S1000001");
			DeviceSession.Enter("P1000011");
			Device.Item("lstPieces", 0);
			Assert.Contains("spStatuses: RECEIVED", app.Screen);
			Assert.Contains("menu: save (Save)", app.Screen);
			Device.Select("spStatuses", 1);
			// Only the status at entry 1 adds the Take photo item to the menu.
			Assert.Contains("menu: image (Take photo), save (Save)", app.Screen);

			Device.Menu("image");
			// The 2400 by 1600 picture is stored at 1920 by 1280, which is both sides times 0.8,
			// keeping the 3:2 shape. It ends with FF D9, the JPEG end-of-image marker.
			Device.Photo(DeviceSession.Picture(2400, 1600));
			// At this point the only file in external storage is this first photo.
			var taken = Directory.GetFiles(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath).Single();
			var bounds = new BitmapFactory.Options { InJustDecodeBounds = true };
			BitmapFactory.DecodeFile(taken, bounds);
			Assert.Equal((1920, 1280), (bounds.OutWidth, bounds.OutHeight));
			Assert.Equal(new byte[] { 0xFF, 0xD9 }, File.ReadAllBytes(taken)[^2..]);
			Device.Menu("image");
			Device.Photo(DeviceSession.Picture(64, 48));
			// The second photo adds a second remove button.
			Assert.Contains("removePicture2", app.Screen);

			// Removing picture 1 after confirming leaves one picture, shown as picture1, so no
			// picture2 remains.
			Device.Tap("removePicture1");
			Device.Ok();
			Assert.DoesNotContain("picture2", app.Screen);
			Device.Back();
			// The row shows the damaged status and one photo of four.
			Assert.Contains("P1000011 | DAMAGED | ic_camera | 1/4", app.Screen);
			Device.Item("lstPieces", 0);
			Assert.Contains("spStatuses: DAMAGED", app.Screen);
			Assert.Contains("picture1: bitmap", app.Screen);
			Assert.DoesNotContain("picture2", app.Screen);
		}

		[Fact]
		public void MisdirectedAndNoLabelPieces_AreRemovedOnceConfirmed()
		{
			using var app = new DeviceSession().LogIn().Open("S1000001");
			Device.Tap("btnNoLabel");
			Device.Back();
			DeviceSession.Enter("P2000011");
			Assert.Contains("P2000011 | MISDIRECTED", app.Screen);

			// Row 0 is the no-label piece and row 1 is P2000011. Cancel keeps the row, and Ok
			// removes it.
			Device.Tap("removePiece", 1);
			Assert.Contains("dialog: Remove this piece?", app.Screen);
			Device.Cancel();
			Assert.Contains("P2000011", app.Screen);
			Device.Tap("removePiece", 1);
			Device.Ok();
			Assert.DoesNotContain("P2000011 | MISDIRECTED", app.Screen);
			Device.Tap("removePiece", 0);
			Device.Ok();
			Assert.DoesNotContain("UNLABELED", app.Screen);
			// With both added pieces removed, the count is back to 0 of the original 4.
			Assert.Contains("tvPieces: 0/4", app.Screen);
		}
	}
}

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Stubs;
using CALMENO.Mobile.Routing;
using Dicom.BELLAVANReceiveSmart.Droid;
using Dicom.BELLAVANReceiveSmart.Services;
using Xunit;

namespace Dicom.Tests.App
{
	public class FlowTests
	{
		/// <summary>
		/// Opens the first row of lstPieces, answers the camera with a blank 64 by 48 picture and
		/// goes back, so that piece no longer lacks the photo its status requires.
		/// </summary>
		static void PhotographFirstPiece()
		{
			Device.Item("lstPieces", 0);
			Device.Menu("image");
			Device.Photo(DeviceSession.Picture(64, 48));
			Device.Back();
		}

		static DeviceSession WithP1000011Damaged()
		{
			var app = new DeviceSession().LogIn().Open("S1000001");
			DeviceSession.Enter("P1000011");
			Device.Item("lstPieces", 0);
			// Entry 1 of spStatuses is the status shown as DAMAGED in ReceivingTests, and the app
			// requires a photo for it before the shipment can move on.
			Device.Select("spStatuses", 1);
			Device.Back();
			return app;
		}

		[Fact]
		public void Next_ConfirmsMissingAsksForPhotosThenShowsTheSummaryWithLockedTransactions()
		{
			using var app = WithP1000011Damaged();
			// P1000021 belongs to S1000002, so the app asks whether to add it; Ok accepts, which
			// links a second transaction that the summary lists later.
			DeviceSession.Enter("P1000021");
			Device.Ok();
			Device.Menu("btnNext");
			// Only P1000011 of the four pieces of S1000001 was entered, so P1000012 to P1000014
			// count as the three unscanned; P1000011 is the one still lacking a photo.
			Assert.Contains("dialog: You have 3 items that are not scanned\nYou have 1 items that require photos to be taken\nMark them as missing?", app.Screen);
			Device.Ok();
			Assert.Contains("toast: You have 1 items that require photos to be taken", app.Log);
			// The Ok marked the three pieces missing, but the screen stays on the pieces list
			// because the photo is still owed.
			Assert.Contains("P1000014 | MISSING", app.Screen);

			// Once the photo exists, Next reaches the summary, which lists both shipments with
			// their piece counts.
			PhotographFirstPiece();
			Device.Menu("btnNext");
			var summary = app.Screen;
			Assert.StartsWith("== ShipmentSummaryActivity", summary);
			Assert.Contains("| S1000001 | 4 Pcs", summary);
			Assert.Contains("| S1000002 | 1 Pcs", summary);

			// Row 1 is the transaction of S1000002, reached through the foreign piece. Opened from
			// the summary it is read-only, with no Next, footer or no-label button.
			Device.Item("lvTransactions", 1);
			var locked = app.Screen;
			Assert.StartsWith("== ShipmentReconciliationActivity: S1000002", locked);
			Assert.Contains("[0] status_received | P1000021 | RECEIVED", locked);
			Assert.DoesNotContain("btnNext", locked);
			Assert.DoesNotContain("llFooter", locked);
			Assert.DoesNotContain("btnNoLabel", locked);
			Device.Back();
			Assert.StartsWith("== ShipmentSummaryActivity", app.Screen);
			// Next from the summary goes on to confirmation.
			Device.Menu("btnNext");
			Assert.StartsWith("== ConfirmationActivity", app.Screen);
		}

		[Fact]
		public async Task Confirm_WithoutMisdirectsComesStraightHereShowsCountsUploadsWithProgressThenGoesHome()
		{
			using var app = WithP1000011Damaged();
			PhotographFirstPiece();
			Device.Menu("btnNext");
			// Ok marks the three unscanned pieces missing. With no piece from another shipment,
			// the summary is skipped and confirmation opens directly.
			Device.Ok();
			var screen = app.Screen;
			Assert.StartsWith("== ConfirmationActivity", screen);
			// Counts for S1000001: one of four pieces scanned, three missing, one damaged, none
			// delivered.
			foreach (var count in new[] { "piecesScanned: 1/4", "delivered: 0", "missing: 3", "damaged: 1" })
				Assert.Contains(count, screen);

			var progress = new List<int>();
			// Subscribes before confirming so every progress report is caught. The reports must
			// stay within 0 to 100, never decrease and end at 100.
			BELLAVANReceiveSmartApp.Service.CommitStateChanged += (s, e) => progress.Add(e.CompletionPercentage);
			Device.Menu("confirm");
			Device.WaitIdle();
			Assert.StartsWith("== HomeActivity", app.Screen);
			Assert.All(progress, p => Assert.InRange(p, 0, 100));
			Assert.Equal(progress.OrderBy(p => p), progress);
			Assert.Equal(100, progress.Last());

			// A fresh client reads back what the upload stored on the server.
			var service = new WebApiService(app.Server.Url);
			var first = (await service.GetShipment("S1000001")).PieceStatuses;
			// The server holds code DD for P1000011 and code 19 for each of the three missing
			// pieces.
			Assert.Equal(new[] { "DD", "19", "19", "19" }, new[] { "P1000011", "P1000012", "P1000013", "P1000014" }.Select(p => first[p]));
			// Exactly one file was uploaded: the photo of P1000011, named after the shipment, its
			// status, the piece and photo number 1.
			Assert.Matches(@"^S1000001_\d{14}_damaged_P1000011_1_\d+\.jpg$", Path.GetFileName(Directory.GetFiles(app.Server.Uploads).Single()));
		}

		[Fact]
		public void Restart_ReopensTheSavedScreenWithTheSameTransactionAndBackReachesHome()
		{
			var app = new DeviceSession().LogIn().Open("S1000001");
			DeviceSession.Enter("P1000011");
			DeviceSession.Enter("P1000021");
			Device.Ok();
			var before = app.Screen;
			// The static token is cleared before the restart, so the later assertion shows that
			// the resumed session restores the saved token rather than reusing the one already in
			// memory.
			var token = WebApiService.Token;
			WebApiService.Token = null;
			app = app.Restart();
			using (app)
			{
				var screen = app.Screen;
				Assert.StartsWith("== ShipmentReconciliationActivity: S1000001", screen);
				// Only the piece rows, the lines starting with two spaces and a bracket, are
				// compared, so both pieces come back in the same order and state.
				Assert.Equal(before.Split('\n').Where(l => l.StartsWith("  [")), screen.Split('\n').Where(l => l.StartsWith("  [")));
				Assert.Equal(token, WebApiService.Token);
				var model = (ShipmentReconciliationViewModel)BELLAVANReceiveSmartApp.AppRouter.Current.ViewModel;
				var transaction = BELLAVANReceiveSmartApp.Service.CurrentTransaction;
				Assert.Same(transaction, model.CurrentTransaction);
				Assert.Same(transaction, model.DisplayedTransaction);
				// After resuming, P1000021 is the same object in the main transaction and in its
				// single linked transaction.
				Assert.Same(transaction.Pieces.Last(), transaction.OtherTransactions.Single().Pieces.Single());

				// Back from the resumed screen reaches Home, and the router agrees with what is
				// shown.
				Device.Back();
				Assert.StartsWith("== HomeActivity", app.Screen);
				Assert.Equal(Screens.HomeScreen, BELLAVANReceiveSmartApp.AppRouter.Current.Screen);
			}
		}
	}
}

/*
 * Tests WebApiService against the shared LogisticsServer: login, shipment lookup, committing
 * fragments with photo upload, and failing answers. Token is static on WebApiService, so each test
 * logs in first through LogIn. Commits are checked by reading PieceStatuses back with GetShipment.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CC.Utilities.Services;
using Dicom.BELLAVANReceiveSmart.Services;
using Xunit;

namespace Dicom.Tests.Services
{
	public class WebApiServiceTests
	{
		static readonly LogisticsServer server = new LogisticsServer();
		readonly WebApiService service = new WebApiService(server.Url);

		async Task LogIn()
		{
			await service.Login("clerk1", "dock-one");
		}

		[Fact]
		public async Task Login_KeepsTheTokenOrShowsTheServiceMessage()
		{
			var login = await service.Login("clerk1", "dock-one");
			// A good login stores the contact's OnlineId as Token. A bad one throws
			// ServiceException with the server message and keeps the earlier token.
			Assert.Equal(login.Contact.OnlineId, WebApiService.Token);

			var ex = await Assert.ThrowsAsync<ServiceException>(() => service.Login("clerk1", "wrong"));
			Assert.Equal("Invalid user name or password", ex.Message);
			Assert.Equal(login.Contact.OnlineId, WebApiService.Token);
		}

		[Fact]
		public async Task GetShipment_FindsByNumberOrPieceFlagsMisdirectedAndRefusesUnknown()
		{
			await LogIn();
			Assert.Equal(4, (await service.GetShipment("S1000001")).Pieces.Count);
			// A piece number also finds its owning shipment.
			Assert.Equal("S1000001", (await service.GetShipment("X1000011")).ShipmentNumber);

			var misdirected = await service.GetShipment("S2000001");
			Assert.True(misdirected.IsMisdirected);
			// A misdirected shipment validates without any scan.
			Assert.True(misdirected.Validate().Item1);

			var ex = await Assert.ThrowsAsync<ServiceException>(() => service.GetShipment("NOPE0000"));
			Assert.Equal("Shipment not found", ex.Message);
		}

		[Fact]
		public async Task Commit_SavesEachFragmentAndUploadsPhotos()
		{
			await LogIn();
			var transaction = await service.StartTransaction(await service.GetShipment("S1000001"));
			foreach (var number in new[] { "X1000011", "P1000021" })
			{
				var settings = await transaction.PreSetPiece(service, number);
				await transaction.SetPiece(settings.Item1, settings.Item2, settings.Item3, settings.Item4);
			}
			var photo = Path.GetTempFileName() + ".jpg";
			// The 10000-byte size lets the uploaded copy be matched by length in server.Uploads.
			File.WriteAllBytes(photo, new byte[10000]);
			var damaged = transaction.Pieces.First(p => p.Waybill == "P1000013");
			damaged.State = ItemStatus.Damaged;
			damaged.RegisterImage("file://" + photo);
			transaction.MarkAllPiecesMissing();
			var events = new List<CommitStateEventArgs>();
			// Subscribed just before committing, so events hold only the commit's progress
			// messages.
			service.CommitStateChanged += (s, e) => events.Add(e);

			var fragments = await transaction.Fragment();
			// The foreign piece splits the transaction into two fragments, each saved under its
			// own shipment with a status code for each piece state.
			var status = await service.Commit(fragments);

			Assert.Equal(2, fragments.Count);
			Assert.True(status.IsOk);
			var first = await service.GetShipment("S1000001");
			Assert.Equal("DL", first.PieceStatuses["P1000011"]);
			Assert.Equal("DD", first.PieceStatuses["P1000013"]);
			Assert.Equal("19", first.PieceStatuses["P1000014"]);
			Assert.Equal("DL", (await service.GetShipment("S1000002")).PieceStatuses["P1000021"]);
			var uploaded = (await damaged.GetImageNames(transaction)).Single().Item2;
			Assert.Equal(10000, new FileInfo(Path.Combine(server.Uploads, uploaded)).Length);
			Assert.Contains(events, e => e.Message == "Uploading Images");
			Assert.Equal("Upload completed", events.Last().Message);

			// Rollback ends the transaction opened by StartTransaction.
			await service.Rollback();
			Assert.False(service.HasActiveTransaction);
		}

		[Fact]
		public async Task AnswersWithoutStatusCodeOrUnreadable_FailWithAServiceException()
		{
			await LogIn();
			var transaction = await service.StartTransaction(await service.GetShipment("S1000001"));
			using (var other = new RecordingServer())
			{
				// A separate server lets the test dictate raw answers.
				var failing = new WebApiService(other.BaseUrl);
				// Without a status code, the nested results message becomes the exception message.
				// A non-JSON answer to Commit also ends in ServiceException.
				other.Answer = "{\"status\":{\"results\":{\"message\":\"Service unavailable\"}}}";
				var ex = await Assert.ThrowsAsync<ServiceException>(() => failing.Login("clerk1", "dock-one"));
				Assert.Equal("Service unavailable", ex.Message);

				other.Answer = "not json";
				await Assert.ThrowsAsync<ServiceException>(() => failing.Commit(new List<ScanTransaction> { transaction }));
			}
		}
	}
}

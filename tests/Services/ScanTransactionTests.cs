/*
 * Drives ScanTransaction against a LogisticsServer held in a static field, so every test of the
 * class talks to the same server. Start logs in, fetches a shipment and opens a transaction on it.
 * Receive scans a piece in two steps: PreSetPiece works out four settings for a number and
 * SetPiece applies them. The tests cover state resolution, grouping of foreign pieces, validation
 * messages, fragmenting and the dictionary built for saving.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dicom.BELLAVANReceiveSmart.Services;
using Xunit;

namespace Dicom.Tests.Services
{
	public class ScanTransactionTests
	{
		static readonly LogisticsServer server = new LogisticsServer();
		readonly WebApiService service = new WebApiService(server.Url);

		async Task<ScanTransaction> Start(string shipment)
		{
			await service.Login("clerk1", "dock-one");
			return await service.StartTransaction(await service.GetShipment(shipment));
		}

		async Task<Piece> Receive(ScanTransaction transaction, string number, string state = null)
		{
			var settings = await transaction.PreSetPiece(service, number, state);
			return await transaction.SetPiece(settings.Item1, settings.Item2, settings.Item3, settings.Item4);
		}

		static string Photo()
		{
			var file = Path.GetTempFileName() + ".jpg";
			File.WriteAllBytes(file, new byte[1234]);
			return "file://" + file;
		}

		[Fact]
		public async Task ResolveState_NoNumberIsNoLabel_ForeignOrMisdirectedShipmentIsMisdirected_OwnIsReceived()
		{
			var transaction = await Start("S1000001");
			// An empty number means no label, a piece of the open shipment is received and one of
			// another shipment is misdirected. Any piece in the transaction of a misdirected
			// shipment is misdirected too.
			Assert.Equal(ItemStatus.NoLabel, transaction.ResolveState(""));
			Assert.Equal(ItemStatus.Received, transaction.ResolveState("X1000011"));
			Assert.Equal(ItemStatus.Misdirected, transaction.ResolveState("P1000021"));
			Assert.Equal(ItemStatus.Misdirected, (await Start("S2000001")).ResolveState("P2000011"));
		}

		[Fact]
		public async Task SetPiece_UpdatesOwnPiecesByAlias_PutsForeignOnesAsReceivedIntoOneSharedTransactionPerShipment()
		{
			var transaction = await Start("S1000001");
			var own = await Receive(transaction, "X1000011");
			// An own number updates the matching existing Piece, so the count stays at the
			// shipment's four.
			Assert.Same(transaction.Pieces[0], own);
			Assert.Equal(ItemStatus.Received, own.State);
			Assert.Equal(4, transaction.Pieces.Count);

			var foreign = await Receive(transaction, "P1000021");
			var second = await Receive(transaction, "P1000022");
			// Both foreign pieces land in the same OtherTransactions entry for their shipment and
			// are also appended to Pieces.
			var other = transaction.OtherTransactions.Single();
			Assert.Equal("S1000002", other.Shipment.ShipmentNumber);
			Assert.Equal(new[] { foreign, second }, other.Pieces);
			Assert.True(foreign.IsAlien);
			Assert.Equal(ItemStatus.Received, foreign.State);
			Assert.Equal(6, transaction.Pieces.Count);
		}

		[Fact]
		public async Task Validate_CountsUnscannedAndPhotoLessPieces_MisdirectedNeedNoPhoto_MarkAllPiecesMissingClearsOnlyTheUnscanned()
		{
			var transaction = await Start("S1000001");
			Assert.Equal("You have 4 items that are not scanned", transaction.Validate().Item2);
			var damaged = await Receive(transaction, "P1000011", ItemStatus.Damaged);
			// Lines are joined by newline: the unscanned count comes first, then the pieces whose
			// state needs a photo and has none.
			Assert.Equal("You have 3 items that are not scanned\nYou have 1 items that require photos to be taken", transaction.Validate().Item2);

			// Only unscanned pieces become NotReceived and the damaged one keeps its state.
			// Validation then fails on the missing photo alone until one is registered.
			transaction.MarkAllPiecesMissing();
			Assert.Equal(new[] { ItemStatus.Damaged, ItemStatus.NotReceived, ItemStatus.NotReceived, ItemStatus.NotReceived }, transaction.Pieces.Select(p => p.State));
			Assert.Equal(new System.Tuple<bool, string>(false, "You have 1 items that require photos to be taken"), transaction.Validate());
			damaged.RegisterImage(Photo());
			Assert.True(transaction.Validate().Item1);

			var misdirected = await Start("S2000001");
			await Receive(misdirected, "P2000011");
			// A misdirected piece needs no photo to pass.
			Assert.True(misdirected.Validate().Item1);
		}

		[Fact]
		public async Task Fragment_KeepsAnOwnOnlyTransactionWhole_OtherwiseSplitsOwnPiecesFromEachOtherShipment()
		{
			var transaction = await Start("S1000001");
			// Without foreign pieces, the transaction itself is the only fragment.
			Assert.Same(transaction, (await transaction.Fragment()).Single());

			var foreign = await Receive(transaction, "P1000021");
			// Now the first fragment keeps the four own pieces on the original shipment, and the
			// second holds only the foreign one.
			var fragments = await transaction.Fragment();
			Assert.Equal(2, fragments.Count);
			Assert.Equal(transaction.Pieces.Take(4), fragments[0].Pieces);
			Assert.Same(transaction.Shipment, fragments[0].Shipment);
			Assert.Same(foreign, fragments[1].Pieces.Single());
		}

		[Fact]
		public async Task ToDict_GroupsPiecesByStateAndNamesEachPhotoForUpload()
		{
			var transaction = await Start("S1000001");
			var damaged = await Receive(transaction, "P1000011", ItemStatus.Damaged);
			damaged.ScanTime = new DateTime(2026, 12, 14, 15, 30, 0);
			var photo = Photo();
			damaged.RegisterImage(photo);
			await Receive(transaction, "P1000012");
			var noLabel = await Receive(transaction, "", ItemStatus.NoLabel);
			noLabel.PackingSlip = "PS7";
			noLabel.RegisterImage(Photo());
			transaction.MarkAllPiecesMissing();

			// Waybills are comma-joined per state. Photo names join the shipment number, the scan
			// time as MMddyyyyHHmmss, the state, and the waybill, or the packing slip for a
			// no-label piece.
			var dict = await transaction.ToDict();
			Assert.Equal("S1000001", dict["refnum"]);
			Assert.Equal("P1000012", dict["parcelid"]);
			Assert.Equal("P1000011", dict["damage"]);
			Assert.Equal("P1000013,P1000014", dict["notrecieved"]);
			Assert.Equal("S1000001_12142026153000_damaged_P1000011_1_1234.jpg", dict["imagesdamage"]);
			Assert.Equal($"S1000001_{noLabel.ScanTime:MMddyyyyHHmmss}_nolabel_0_PS7_0_0_1.jpg", dict["nolabel"]);
			Assert.Equal(new[] { photo.Substring(7), dict["imagesdamage"] }, new[] { dict.FilesForUpload[0].Item1, dict.FilesForUpload[0].Item2 });
			Assert.Equal(2, dict.FilesForUpload.Count);
		}

		[Fact]
		public async Task ToDict_JoinsMisdirectedPiecesToTheReceivedAndLabelErrorLists()
		{
			var transaction = await Start("S1000001");
			await Receive(transaction, "P1000011");
			var labelError = await Receive(transaction, "P1000012", ItemStatus.LabelError);
			labelError.RegisterImage(Photo());
			// These states are set directly. Misdirected pieces are expected with the received
			// ones in parcelid, or, when IsLabeledError is set, after the label-error photo names.
			transaction.Pieces[2].State = ItemStatus.Misdirected;
			transaction.Pieces[3].State = ItemStatus.Misdirected;
			transaction.Pieces[3].IsLabeledError = true;

			var dict = await transaction.ToDict();
			Assert.Equal("P1000011,P1000013", dict["parcelid"]);
			Assert.Equal((await labelError.GetImageNames(transaction)).Single().Item2 + ",P1000014", dict["labelerror"]);
		}
	}
}

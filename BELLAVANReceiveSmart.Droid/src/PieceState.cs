/*
 * Screen-side names for the service's item status codes, each an alias of one ItemStatus constant,
 * used as StringHelper's keys and compared with Piece.State.
 */
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public static class PieceState
	{
		public const string NOT_ARRIVED = ItemStatus.NotScanned;
		public const string DELIVERED = ItemStatus.Received;
		public const string DAMAGED_DELIVERED = ItemStatus.Damaged;
		public const string LATE_DELIVERED = ItemStatus.LabelError;
		public const string MISSING = ItemStatus.NotReceived;
		public const string OTHER = ItemStatus.NoLabel;
		public const string DIRECT_CLOSE_WITH_IMAGE = ItemStatus.Misdirected;
	}
}

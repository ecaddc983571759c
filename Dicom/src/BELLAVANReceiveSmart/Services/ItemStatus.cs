/*
 * String codes stored in Piece.State. Values from a shipment's piece status map are used directly
 * as states, and scanning moves pieces from NotScanned to the others.
 */
using Newtonsoft.Json;

namespace Dicom.BELLAVANReceiveSmart.Services
{
    public class ItemStatus
    {
        public const string NotScanned = "NA";
        public const string Received = "DL";
        public const string Damaged = "DD";
        public const string NoLabel = "NL";
        public const string Misdirected = "1";
        public const string NotReceived = "19";
        public const string LabelError = "LE";
    }
}

/*
 * Shipment data as returned by the backend: reference numbers, consignee, weight and date as
 * strings, the piece codes and their known statuses. ScanTransaction reads Pieces, PieceStatuses,
 * IsMisdirected and ShipmentNumber to seed and report a scan. Validate checks the fields it relies
 * on before that.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PCLStorage;

namespace Dicom.BELLAVANReceiveSmart.Services
{
    public class Shipment : EmptyDTO
    {
        [JsonProperty("masterrefnum")]
        public string MasterReferenceNumber { get; set; }
        [JsonProperty("refnum")]
        public string ReferenceNumber { get; set; }
        /// <summary>
        /// Uses refnum when it is present and falls back to masterrefnum. JsonIgnore keeps this
        /// derived value out of serialized output.
        /// </summary>
        [JsonIgnore]
        public string ShipmentNumber {
            get
            {
                return this.ReferenceNumber.IsNotNullEmpty()
                    ? this.ReferenceNumber : this.MasterReferenceNumber;    
            }
        }
        [JsonProperty("subrefnum")]
        public Dictionary<string, string> SubRefNumber { get; set; }
        [JsonProperty("shipper")]
        public string Shipper { get; set; } 
        [JsonProperty("consignee")]
        public Consignee Consignee { get; set; }
        [JsonProperty("billtoacct")]
        public string BillToAccount { get; set; } 
        [JsonProperty("actualwgt")]
        public string ActualWeight { get; set; }
        [JsonProperty("shipdate")]
        public string ShipDate { get; set; }

        [JsonProperty("pieces")]
        public string PiecesCount { get; set; }

        /// <summary>
        /// Each inner list holds the codes of one piece with its waybill first, and any code in it
        /// identifies the piece when scanned.
        /// </summary>
        [JsonProperty("piecenumber")]
        public List<List<string>> Pieces { get; set; }

        /// <summary>
        /// Keyed by waybill, with ItemStatus codes as values.
        /// </summary>
        [JsonProperty("piecestatus")]
        public Dictionary<string,string> PieceStatuses { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute, so Json.NET maps it by its own property name.
        /// </summary>
        public bool IsMisdirected { get; set; }
        public Dictionary<string, List<string>> Images { get; set; }

        /// <summary>
        /// Stops at the first problem: missing Pieces is reported before missing statuses, and a
        /// misdirected shipment may lack statuses.
        /// </summary>
        public Tuple<bool,string> Validate() {
            string message = "";
            bool valid = true;

            if (Pieces == null) {
                message = "No pieces attached to shipment";
                valid = false;
            }
            else if (PieceStatuses == null && !IsMisdirected) {
                message = "There are no piece statuses defined";
                valid = false;
            }

            return new Tuple<bool, string>(valid, message);
           
        }


    }
}

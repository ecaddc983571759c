/*
 * Describes the receiving party of a Shipment, filled from the shipment JSON's "consignee" object,
 * and adds a computed display address.
 */
using Newtonsoft.Json;

namespace Dicom.BELLAVANReceiveSmart.Services
{
    //consignee attribute on shipment object (from JSON)
    public class Consignee
    {
        [JsonProperty("account")]
        public string Account { get; set; }
        [JsonProperty("custname")]
        public string Custname { get; set; }
        [JsonProperty("streetnumber")]
        public string Streetnumber { get; set; }
        [JsonProperty("streetname")]
        public string Streetname { get; set; }
        [JsonProperty("streettype")]
        public string Streettype { get; set; }
        [JsonProperty("suite")]
        public string Suite { get; set; }
        [JsonProperty("postal")]
        public string Postal { get; set; }
        [JsonProperty("city")]
        public string City { get; set; }
        [JsonProperty("province")]
        public string Province { get; set; }
        [JsonProperty("country")]
        public string Country { get; set; }
        [JsonProperty("pobox")]
        public string Pobox { get; set; }
        /// <summary>
        /// Builds three lines: street number and name, then city and province, then postal code.
        /// Suite, street type, country, PO box and account are left out, and a null part prints as
        /// empty text.
        /// </summary>
        public string Address
        {
            get
            {
                return string.Format("{0} {1}\n{2}, {3}\n{4}", Streetnumber, Streetname, City, Province, Postal);
            }
        }
    }

      
}

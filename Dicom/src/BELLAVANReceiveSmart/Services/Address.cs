/*
 * Holds the account and postal address block that Login reads from the login response's "address"
 * object. Json.NET maps each property to its lowercase key, and every value stays a string as
 * received, with no parsing or checking.
 */
using Newtonsoft.Json;

namespace Dicom.BELLAVANReceiveSmart.Services
{
    //address attribute from login JSON
    public class Address
    {
        [JsonProperty("account")]
        public string Account { get; set; }
        [JsonProperty("custname")]
        public string CustomerName { get; set; }
        [JsonProperty("streetnumber")]
        public string StreetNumber { get; set; }
        [JsonProperty("streetname")]
        public string StreetName { get; set; }
        [JsonProperty("streettype")]
        public string StreetType { get; set; }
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
        [JsonProperty("custstatus")]
        public string CustStatus { get; set; }

        /// <summary>
        /// Lists all twelve fields in one bracketed line for logging. A null property formats as
        /// empty text rather than throwing.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Address: Account={0}, CustomerName={1}, StreetNumber={2}, StreetName={3}, StreetType={4}, Suite={5}, Postal={6}, City={7}, Province={8}, Country={9}, Pobox={10}, CustStatus={11}]", Account, CustomerName, StreetNumber, StreetName, StreetType, Suite, Postal, City, Province, Country, Pobox, CustStatus);
        }
    }

      
}

/*
 * Carries the contact person returned under the login response's "contacts" key. Login maps that
 * key to a single Contact, so the JSON value has to be one object and not an array.
 */
using Newtonsoft.Json;

namespace Dicom.BELLAVANReceiveSmart.Services
{
    //contact attribute from contacts JSON
    public class Contact
    {
        [JsonProperty("telephone")]
        public string Telephone { get; set; }
        [JsonProperty("extension")]
		public string Extension { get; set; }
        [JsonProperty("contactid")]
		public string ContactId { get; set; }
        [JsonProperty("department")]
        public string Department { get; set; }
        [JsonProperty("language")]
        public string Language { get; set; }
        [JsonProperty("contactname")]
        public string ContactName { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("onlineid")]
        public string OnlineId { get; set; }

        /// <summary>
        /// Gives a one-line dump of all eight fields for logging.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Contact: Telephone={0}, Extension={1}, ContactId={2}, Department={3}, Language={4}, ContactName={5}, Email={6}, OnlineId={7}]", Telephone, Extension, ContactId, Department, Language, ContactName, Email, OnlineId);
        }
    }


}

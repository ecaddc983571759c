/*
 * Login payload: a contact and an address, plus the inherited status block, printed together by
 * ToString.
 */
using Newtonsoft.Json;

namespace Dicom.BELLAVANReceiveSmart.Services
{
    //The object received when using Login
    public class Login: EmptyDTO
    {
        [JsonProperty("contacts")]
        public Contact Contact { get; set; }
        [JsonProperty("address")]
        public Address Address { get; set; }

        public override string ToString()
        {
            return string.Format("[Login: Contact={0}, Address={1}]", this.Contact, this.Address);
        }

    }


}

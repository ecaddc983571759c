/*
 * Base for the response types, carrying only the shared "status" block.
 */
using Newtonsoft.Json;

namespace Dicom.BELLAVANReceiveSmart.Services
{
	public class EmptyDTO
	{
        [JsonProperty("status")]
        public Status Status { get; set; }
	}
}

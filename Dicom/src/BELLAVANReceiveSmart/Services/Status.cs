/*
 * Holds the "results" object whose code decides success.
 */
using Newtonsoft.Json;

namespace Dicom.BELLAVANReceiveSmart.Services
{
	public class Status 
	{
        [JsonProperty("results")]
        public ResponseStatus ResponseStatus { get; set; }
        
    }
}

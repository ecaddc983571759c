/*
 * Reads the results block of a response. IsOk accepts a status code of "0", or "ok" or "success"
 * in any case; a null code is not OK.
 */
using System;
using Newtonsoft.Json;

namespace Dicom.BELLAVANReceiveSmart.Services
{
    public class ResponseStatus
    {
        [JsonProperty("statuscode")]
        public string StatusCode { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }

        public bool IsOk { get {
                return this.StatusCode == 0.ToString() || this.StatusCode?.ToUpper() == "OK" || this.StatusCode?.ToUpper() == "SUCCESS";
            }
        }

        public ResponseStatus()
        {

        }

    }
}

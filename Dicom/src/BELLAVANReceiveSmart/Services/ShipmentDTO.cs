/*
 * Response wrapping one Shipment under "shipment", together with its status.
 */
using Newtonsoft.Json;

namespace Dicom.BELLAVANReceiveSmart.Services
{
	public class ShipmentDTO: EmptyDTO
	{
        [JsonProperty("shipment")]
        public Shipment Shipment { get; set; }
    
	}
}

/*
 * A router view model that holds a list of scan transactions in a private property.
 */
using System.Collections.Generic;
using CALMENO.Mobile.Routing;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public class ShipmentSummaryViewModel : IViewModel
	{
		List<ScanTransaction> Transactions { get; set; }
	}
}

/*
 * Screen identifiers; Scan and ReceiveSmartShipment are aliases sharing ShipmentReconciliation's
 * value.
 */
namespace CALMENO.Mobile.Routing
{
	public enum Screens
	{
		Invalid,
		HomeScreen,
		ShipmentReconciliation,
		Scan = ShipmentReconciliation,
		ReceiveSmartShipment = ShipmentReconciliation,
		Piece,
		Help,
		ShipmentSummary,
		Confirmation
	}
}

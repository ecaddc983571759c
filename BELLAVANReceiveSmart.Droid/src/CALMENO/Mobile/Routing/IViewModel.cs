/*
 * Marker for objects the router carries with each screen.
 */
namespace CALMENO.Mobile.Routing
{
	public interface IViewModel
	{
	}
}

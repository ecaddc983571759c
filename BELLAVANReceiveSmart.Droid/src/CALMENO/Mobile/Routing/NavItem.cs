/*
 * Immutable pairing of a target screen with its optional view model.
 */
namespace CALMENO.Mobile.Routing
{
	public class NavItem
	{
		public Screens Screen { get; }
		public IViewModel ViewModel { get; }

		public NavItem(Screens screen, IViewModel viewModel)
		{
			Screen = screen;
			ViewModel = viewModel;
		}
	}
}

/*
 * Plain Activity base that hands navigation to the app-wide router, pushing a screen without
 * finishing the caller.
 */
using Android.App;
using CALMENO.Mobile.Routing;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public class BaseActivity : Activity
	{
		public DicomRouter AppRouter => BELLAVANReceiveSmartApp.AppRouter;

		public void GoTo(Screens screen, IViewModel viewModel = null)
		{
			GoTo(new NavItem(screen, viewModel));
		}

		public void GoTo(NavItem item)
		{
			AppRouter.GoTo(item, false, this);
		}
	}
}

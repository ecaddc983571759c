/*
 * Base for fragments, giving each one a shortcut to the application-wide router.
 */
using Android.Support.V4.App;

namespace Dicom.BELLAVANReceiveSmart.Droid {
	public class BaseFragment : Fragment {
		public DicomRouter AppRouter => BELLAVANReceiveSmartApp.AppRouter;
	}
}

/*
 * Launch screen that restores saved navigation state and reopens the last screen, or the invalid
 * screen when nothing was saved. On the restore path, it also reloads the login token and the
 * current scan transaction before navigating, then closes itself.
 */
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using CALMENO.Mobile.Routing;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	[Activity(MainLauncher = true, Theme = "@style/Dicom.Theme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]
	public class SplashScreen : BaseActivity
	{
        protected async override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_splash);
            await InitApp();
        }

        Task InitApp()
        {
            // StartNew with an async lambda returns a task of a task. Unwrap gives the inner one,
            // so awaiting InitApp waits for the whole restore.
            return Task.Factory.StartNew(async () =>
            {
                // Keeps the splash visible for about one second before restoring.
                Thread.Sleep(1000);
                await AppRouter.RestoreRouter();

                if (AppRouter.IsEmpty)
                {
                    GoTo(Screens.Invalid);
                }
                else
                {
                    WebApiService.Token = SharedPreferences.StringForKey(SharedPreferencesKeys.LOGIN_KEY);
                    if (AppRouter.ViewModelForScreen(Screens.Scan) is ShipmentReconciliationViewModel scanModel)
                    {
                        BELLAVANReceiveSmartApp.Service.CurrentTransaction = scanModel.CurrentTransaction;
                        if(scanModel.DisplayedTransaction.IsNotNull())
                        {
                            scanModel.DisplayedTransaction = scanModel.CurrentTransaction;
                        }
                    }
                    GoTo(AppRouter.Current);
                }
                Finish();
            }).Unwrap();
        }
    }
}

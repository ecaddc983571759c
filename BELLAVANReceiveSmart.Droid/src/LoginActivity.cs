/*
 * Login screen: on success the service token is stored in shared preferences and the app goes to
 * HomeScreen, which clears the router stack and the task; any failure shows its message as a
 * toast.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using CALMENO.Mobile.Routing;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	[Activity(Theme = "@style/Dicom.Theme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class LoginActivity : BaseAppCompatActivity
	{
		EditText etUserName, etPassword;

		protected override int LayoutId => Resource.Layout.activity_login;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			Title = GetString(Resource.String.login);
			etUserName = FindViewById<EditText>(Resource.Id.etUserName);
			etPassword = FindViewById<EditText>(Resource.Id.etPassword);
			FindViewById<Button>(Resource.Id.btnLogin).Click += OnLoginClick;
		}

		async void OnLoginClick(object sender, EventArgs e)
		{
			try
			{
				await Service.Login(etUserName.Text, etPassword.Text);
				// The token is read from the static WebApiService.Token after Login completes, so
				// this line must stay after the await.
				SharedPreferences.SetString(SharedPreferencesKeys.LOGIN_KEY, WebApiService.Token);
				GoTo(Screens.HomeScreen);
			}
			catch (Exception ex)
			{
				Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
			}
		}
	}
}

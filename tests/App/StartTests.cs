/*
 * Tests of app start, login, shipment lookup, pairing the Bluetooth scanner from settings, and
 * help. Each one boots a fresh DeviceSession and checks the screen shown and the messages logged.
 */
using System.Collections.Generic;
using Android.Stubs;
using CALMENO.Mobile.Routing;
using Dicom.BELLAVANReceiveSmart.Droid;
using Dicom.BELLAVANReceiveSmart.Services;
using Xunit;

namespace Dicom.Tests.App
{
	public class StartTests
	{
		[Fact]
		public void FirstStart_ShowsTheSplashThenTheLoginScreen()
		{
			using var app = new DeviceSession();
			// Log[0] is the first entry since this session began, the splash screen.
			Assert.StartsWith("== SplashScreen", app.Log[0]);
			Assert.StartsWith("== LoginActivity", app.Screen);
		}

		[Fact]
		public void Login_ShowsTheServiceMessageOrOpensHomeKeepingTheToken()
		{
			using var app = new DeviceSession();
			app.LogIn("wrong");
			Assert.Contains("toast: Invalid user name or password", app.Log);
			Assert.StartsWith("== LoginActivity", app.Screen);

			app.LogIn();
			Assert.StartsWith("== HomeActivity", app.Screen);
			// A successful login leaves the token in the static WebApiService.Token.
			Assert.NotNull(WebApiService.Token);
		}

		[Fact]
		public void ShipmentLookup_OpensReconciliationOrShowsTheServiceMessage()
		{
			using var app = new DeviceSession().LogIn();
			app.Open("nope0000");
			Assert.Contains("toast: Shipment not found", app.Log);
			Assert.StartsWith("== HomeActivity", app.Screen);

			// A lowercase number opens S1000001, whose four pieces all start as NOT SCANNED.
			app.Open("s1000001");
			var screen = app.Screen;
			Assert.StartsWith("== ShipmentReconciliationActivity: S1000001", screen);
			Assert.Contains("tvPieces: 0/4", screen);
			Assert.Contains("P1000014 | NOT SCANNED", screen);
			Assert.Contains("btnNoLabel", screen);

			Device.Back();
			Assert.Equal(Screens.HomeScreen, BELLAVANReceiveSmartApp.AppRouter.Current.Screen);
			app.Open("S2000001");
			Assert.StartsWith("== ShipmentReconciliationActivity: S2000001", app.Screen);
			// S1000001 offers the no-label button and S2000001 does not.
			Assert.DoesNotContain("btnNoLabel", app.Screen);
		}

		[Fact]
		public void Settings_AsksTheHostAddressThenPairsTheBondedScannerOrShowsItsError()
		{
			foreach (var host in new[] { "00:06:66:0A:0B:0C", "12:34" })
			{
				// Boots with one bonded scanner; pairing looks it up by name or address.
				using var app = new DeviceSession(null, null, new KeyValuePair<string, string>("Scanner1", "00:06:66:AA:BB:CC")).LogIn();
				Device.Menu("btnSettings");
				Assert.Contains("service_url: Service address | " + app.Server.Url, app.Screen);
				Device.Tap("bluetooth");
				Assert.Contains("[0] Scanner1 / 00:06:66:AA:BB:CC", app.Screen);
				Device.Item("hostdevice_list", 0);
				Device.Menu("btn_pair");
				Assert.StartsWith("== EditHostAddressActivity", app.Screen);

				// Pastes the host into the address field and goes back to the editor.
				Device.Tap("settings_text");
				Device.Clip(host);
				Device.Back();
				Assert.Contains("et_mac_address: " + host, app.Screen);
				Device.Menu("btn_save");
				Device.Menu("btn_pair");
				// On success, pairing returns to settings; on error, the pair screen stays open.
				if (host.Length == 17)
					Assert.StartsWith("== SettingsPreferenceActivity", app.Screen);
				else
				{
					Assert.Contains(app.Log, l => l.StartsWith("toast: The host address must be 12 hexadecimal digits"));
					Assert.StartsWith("== BluetoothPairActivity", app.Screen);
				}
			}
		}

		[Fact]
		public void Help_OpensFromHome()
		{
			using var app = new DeviceSession().LogIn();
			Device.Menu("btnHelp");
			Assert.StartsWith("== HelpActivity", app.Screen);
			Device.Back();
			Assert.StartsWith("== HomeActivity", app.Screen);
		}
	}
}

/*
 * Search screen reached after login: the typed shipment number is checked locally, fetched from
 * the web service and validated, and a transaction is started on it before moving to
 * reconciliation. The settings menu opens the preference screen directly, outside the router,
 * while help goes through it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using CALMENO.Mobile.Routing;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	[Activity(Theme = "@style/Dicom.Theme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class HomeActivity : BaseAppCompatActivity
	{
		EditText etShipment;

		protected override int LayoutId => Resource.Layout.activity_home;

		protected override int? OptionMenuId => Resource.Menu.home;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			Title = GetString(Resource.String.app_name);
			etShipment = FindViewById<EditText>(Resource.Id.etShipment);
			etShipment.SetFilters(new IInputFilter[] { new UpperCaseFilter() });
			FindViewById<Button>(Resource.Id.btnSearch).Click += OnSearchClick;
		}

		/// <summary>
		/// Starts a new transaction for the shipment found, replacing any earlier one.
		/// </summary>
		async void OnSearchClick(object sender, EventArgs e)
		{
			var number = etShipment.Text;
			if (!Barcode.IsValidBarcode(number, EntryType.Keyboard))
			{
				Toast.MakeText(this, Resource.String.invalid_shipment, ToastLength.Long).Show();
				return;
			}
			try
			{
				var shipment = await Service.GetShipment(number);
				var validation = shipment.Validate();
				// Validate returns a pair: Item1 says whether the shipment may be received, Item2
				// is the message shown when it may not.
				if (!validation.Item1)
				{
					Toast.MakeText(this, validation.Item2, ToastLength.Long).Show();
					return;
				}
				var transaction = await Service.StartTransaction(shipment);
				// The new transaction starts as both the current and the displayed one.
				GoTo(Screens.ShipmentReconciliation, new ShipmentReconciliationViewModel { CurrentTransaction = transaction, DisplayedTransaction = transaction });
			}
			catch (Exception ex)
			{
				Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.btnSettings:
					var intent = new Intent(this, typeof(SettingsPreferenceActivity));
					intent.PutExtra("SettingsOptions", SettingsOptions.Settings.ToString());
					StartActivity(intent);
					break;
				case Resource.Id.btnHelp:
					GoTo(Screens.Help);
					break;
			}
			// Falling through to the base keeps up-button handling for any other item.
			return base.OnOptionsItemSelected(item);
		}
	}
}

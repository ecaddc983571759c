/*
 * Lets the user pick a bonded Bluetooth device and start pairing it with the host address saved by
 * EditHostAddressActivity. Tapping a row that has an address selects it and reveals the Pair menu
 * item. Pair opens PairingProgress when a host address is stored; otherwise it opens the address
 * editor first. One PairingBroadcastReceiver listens for the scanner's error and pairing-complete
 * broadcasts: completion closes the screen, and an error is shown as a toast.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Com.Dicom.Mobile.Barcodescanner;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	[Register("dicom.dtgreceivesmart.droid.BluetoothPairActivity")]
	[Activity(Label = "@string/bluetooth", Theme = "@style/Dicom.Theme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class BluetoothPairActivity : BaseAppCompatActivity
	{
		BluetoothDevicesListAdapter listAdapter;
        PairingBroadcastReceiver broadcastReceiver;

        IMenuItem btnPair;

		protected override int? OptionMenuId => Resource.Menu.pair;

		protected override int LayoutId => Resource.Layout.activity_pair;

		protected override async void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
            ToolbarTitle = "Bluetooth";
            Icon = this.Resources.GetDrawable(Resource.Drawable.ic_hostdevice);

			var listView = FindViewById<ListView>(Resource.Id.hostdevice_list);
			listAdapter = new BluetoothDevicesListAdapter(this);
			listAdapter.Init();
			listView.Adapter = listAdapter;
			listView.ItemClick += OnListItemClick;

			// Both actions go to the same receiver instance, which is created on the first call;
			// each call registers it with one more filter.
			RegisterBroadcastReceiver(ScanApiMessagesHandler.NotifyErrorMessage);
			RegisterBroadcastReceiver(ScanApiMessagesHandler.NotifyEzPairCompleted);
		}

		void RegisterBroadcastReceiver(string eventId)
		{
			if (broadcastReceiver.IsNull()) 
			{
				broadcastReceiver = new PairingBroadcastReceiver();
				broadcastReceiver.OnReceiveMessage += OnBroadcastMessage;
			}
			IntentFilter intentFilter = new IntentFilter(eventId);
			this.RegisterReceiver(broadcastReceiver, intentFilter);
		}
        
		void OnBroadcastMessage(object sender, PairingEventArgs e)
        {
			if (e.IsCompleted) {
				this.Finish ();
			}
            else {
                Toast.MakeText(this, e.Error, ToastLength.Long).Show();
            }
		}

		void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			var deviceData = listAdapter[e.Position];
			// Placeholder rows carry no address and are not selectable, so the Pair button stays
			// hidden.
			if (deviceData.IsValid)
			{
				listAdapter.SelectedItem = deviceData;
                // btnPair is assigned in OnCreateOptionsMenu, so this relies on the menu having
                // been created before the first click.
                btnPair.SetVisible(true);
            }
		}

	    public override bool OnCreateOptionsMenu(IMenu menu)
		{
			var result = base.OnCreateOptionsMenu (menu);
			btnPair = menu.FindItem (Resource.Id.btn_pair);
			return result;
		}
        
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
            switch (item.ItemId)
            {
                case Resource.Id.btn_pair:
					if(listAdapter.SelectedItem.IsNotNull())
					{
						var hostAddress = GetFromSharedPreferences();
						if (hostAddress.IsNotNullEmpty())
						{
							// Colons are removed from the stored address before it is handed to
							// the pairing dialog.
							new PairingProgress(this, listAdapter.SelectedItem, hostAddress.Replace(":", "")).Show();
						}
						else 
						{
							StartActivity(new Intent(this, typeof(EditHostAddressActivity)));
						}
					}
                    break;
            }
            return base.OnOptionsItemSelected(item);
		}

		/// <summary>
		/// Reads the same "Bluetooth" preferences file and "HostAddress" key that
		/// EditHostAddressActivity writes, and returns an empty string when nothing is saved.
		/// </summary>
		string GetFromSharedPreferences()
		{
			var prefs = this.GetSharedPreferences("Bluetooth", FileCreationMode.Private);
            return prefs.GetString("HostAddress", string.Empty);
		}

        protected override void OnDestroy()
        {
            base.OnDestroy();
			broadcastReceiver.OnReceiveMessage -= OnBroadcastMessage;
			this.UnregisterReceiver(broadcastReceiver);
        }
		
		public override void OnBackPressed()
		{
			Finish();
		}
	}
}

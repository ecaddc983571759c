/*
 * Fills the pairing screen's list with the phone's bonded Bluetooth devices and marks one chosen
 * device with a check mark. Init must run before the adapter is bound, since it creates the list
 * that Count and the indexer read. When the phone has no Bluetooth adapter or no bonded devices,
 * the list holds a single address-less entry carrying a message text. The screen then still shows
 * one row, and the activity ignores clicks on it.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public class BluetoothDevicesListAdapter : BaseAdapter<BluetoothDevice>
	{
		List<BluetoothDevice> devicesList;
        Activity context;
        BluetoothDevice selectedItem;

        /// <summary>
        /// Setting the selection refreshes the list so GetView moves the check mark to the new row.
        /// </summary>
        public BluetoothDevice SelectedItem { get {return selectedItem;} 
										      set {
                                                selectedItem = value;
                                                this.NotifyDataSetChanged();
											  }}
		public string HostAddress { get; set; }

		public BluetoothDevicesListAdapter(Activity context)
		{
			this.context = context;
		}

		bool HasDeviceForPair { get { return devicesList.Count > 0; } }

		public void Init()
		{
			devicesList = new List<BluetoothDevice>();
			
			var adapter = BluetoothAdapter.DefaultAdapter;
			if (adapter != null)
			{
				// Colons are stripped, so "00:11:22:33:44:55" becomes "001122334455".
				HostAddress = adapter.Address.Replace(":","");
				var pairedDevices = adapter.BondedDevices;

                if (pairedDevices.Count > 0)
                {
					foreach (var device in pairedDevices)
					{
						devicesList.Add(new BluetoothDevice() { Name = device.Name, Address = device.Address });
					}
				}
                else
                {
                    var noDevices = context.Resources.GetText(Resource.String.no_paired_devices);
                    devicesList.Add(new BluetoothDevice() { Name = noDevices });
                    return;
                }
			}
            else
            {
                var noDevices = context.Resources.GetText(Resource.String.no_bluetooth_support);
                devicesList.Add(new BluetoothDevice() { Name = noDevices });
            }
		}
		
		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
            var device = this[position];

			View view = context.LayoutInflater.Inflate(Resource.Layout.bluetoothdevice_list, null);

			view.SetText(Resource.Id.txt_name, this[position].ToString());
			var checkmark = view.FindViewById<ImageView>(Resource.Id.btn_circle);
			// Selection is compared by reference; BluetoothPairActivity sets SelectedItem from
			// this adapter's own entries, so the match is found.
			checkmark.Visibility = device == SelectedItem ? ViewStates.Visible : ViewStates.Invisible;

			return view;	
		}

		public override int Count
		{
			get
			{
				return devicesList.Count;
			}
		}

		public override BluetoothDevice this[int index]
		{
			get
			{
                return devicesList[index];
			}
		}
	}
}

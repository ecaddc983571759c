/*
 * Keeps a newest-first list of distinct strings for a ListView. Each string is shown in the
 * txt_name field of a connform_list row, and Add is the only way to put items in.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public class BarcodeListAdapter : BaseAdapter<string>
	{
        Activity context;
		List<string> data;
		public BarcodeListAdapter(Activity context)
		{
			this.context = context;
			data = new List<string>();
		}

		public void Add(string item)
		{
			// Duplicates are skipped, but the refresh below still runs. New items go to index 0,
			// so adding "A" then "B" shows B above A.
			if(!data.Contains(item))
			data.Insert(0, item);
			this.NotifyDataSetChanged();
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = context.LayoutInflater.Inflate(Resource.Layout.connform_list, null);
			view.SetText(Resource.Id.txt_name, this[position]);
			return view;
		}

		public override int Count
		{
			get
			{
				return data.Count;
			}
		}

		public override string this[int index]
		{
			get
			{
                return data[index];
			}
		}
	}
}

/*
 * Shows each scan transaction of a ShipmentReconciliationViewModel as a row with consignee name,
 * shipment number, piece count and a status icon. Count and the indexer read model.Transactions on
 * every call, so the rows follow that list whenever the adapter is refreshed.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public class MisdirectAdapter : BaseAdapter<ScanTransaction>
	{
		private ShipmentReconciliationViewModel model;
        private Activity context;

		public MisdirectAdapter (Activity context, ShipmentReconciliationViewModel model)
		{
            this.model = model;
			this.context = context;
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
            var item = this[position];

			View view = context.LayoutInflater.Inflate (Resource.Layout.item_misdirect_list, null);

			view.SetText (Resource.Id.txt_itemnumber, item.Shipment.Consignee.Custname);
			view.SetText (Resource.Id.txt_description, item.Shipment.ShipmentNumber);

			// The cobsoles section and the cross image are hidden; only the shipment-level fields
			// are used here.
			view.FindViewById<LinearLayout> (Resource.Id.layout_cobsoles).Visibility = ViewStates.Gone;
			view.SetText (Resource.Id.txt_qty, string.Format("{0} pcs", item.Pieces.Count));
			view.FindViewById<ImageView>(Resource.Id.img_cross).Visibility = ViewStates.Gone;

			var img = view.FindViewById<ImageView>(Resource.Id.imgstatus);
            // A shipment flagged as misdirected shows the Misdirected icon; every other shipment
            // shows Received.
            var status = item.Shipment.IsMisdirected ? ItemStatus.Misdirected : ItemStatus.Received;
			img.SetImageDrawable(StringHelper.GetStatusImage(status, this.context));

			var txtPcs = view.FindViewById<TextView>(Resource.Id.txt_pcs);
			txtPcs.Visibility = ViewStates.Visible;
			// The piece count appears twice: 3 pieces render as "3 pcs" in txt_qty and "3 Pcs" in
			// txt_pcs.
			txtPcs.Text = string.Format("{0} Pcs", item.Pieces.Count);
			return view;
		}

		public override int Count
		{
			get
			{
                return model.Transactions.Count;
			}
		}

        public override ScanTransaction this[int index] {
			get {
                return model.Transactions[index];
			}
		}
	}
}

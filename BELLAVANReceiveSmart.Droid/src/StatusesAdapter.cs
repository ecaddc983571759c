/*
 * Adapts a list of status strings for the piece-status spinner. The closed spinner uses one layout
 * and the drop-down uses another, and both show the display name from GetStatusName. The list is
 * held by reference, so positions here match the indexes PieceDetailsActivity uses into the same
 * list.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using CC.Utilities;
using Dicom.BELLAVANReceiveSmart.Services;
using System.Collections.Generic;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
    public class StatusesAdapter : BaseAdapter<string>
    {
        Activity context;
        List<string> statuses;

        public StatusesAdapter(Activity context, List<string> statuses)
        {
            this.context = context;
            this.statuses = statuses;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(Resource.Layout.StatusSpinnerItem, position);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(Resource.Layout.StatusItem, position);
        }

        public View GetCustomView(int resource, int position)
        {
            // A new view is inflated on each call and any recycled view is ignored.
            View view = context.LayoutInflater.Inflate(resource, null);
            view.SetText(Resource.Id.status, this[position].GetStatusName());
            return view;
        }

        public override int Count
        {
            get { return statuses.Count; }
        }
        public override string this[int index]
        {
            get { return statuses[index]; }
        }
    }

}

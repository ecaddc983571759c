/*
 * Feeds the pieces list from the transaction that was displayed when the adapter was built. Each
 * row shows the piece's identifier, status and status image, plus a photo count when the piece
 * requires images. An unlabeled (OTHER) piece shows its first non-empty reference instead. A
 * remove icon appears when the piece allows removal and the model is unlocked. Tapping it asks for
 * confirmation, removes the piece from the transaction, refreshes the list and raises
 * OnRemoveItem.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
    public class PiecesAdapter : BaseAdapter<Piece>
    {
        Activity context;
        ScanTransaction transaction;
        ShipmentReconciliationViewModel model;
        public event EventHandler<EventArgs> OnRemoveItem;

        public PiecesAdapter(Activity context, ShipmentReconciliationViewModel model)
        {
            this.model = model;
            // The transaction is captured once, so Count and the indexer keep reading it even if
            // the model's DisplayedTransaction is later replaced.
            this.transaction = model.DisplayedTransaction;
            this.context = context;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var piece = this[position];
            // A new row is inflated on every call and convertView is ignored, so the Click handler
            // below is attached once per fresh view.
            View view = context.LayoutInflater.Inflate(Resource.Layout.PieceItem, null);

            var status = view.FindViewById<TextView>(Resource.Id.status);
            if (piece.State != PieceState.OTHER)
            {
                view.SetText(Resource.Id.pieceId, piece.Waybill);
                status.Text = StringHelper.GetStatusName(piece.State);
                status.SetTextColor(StringHelper.GetStatusColor(piece.State, context));
            }
            else
            {
                status.Text = "UNLABELED PIECE";
                // The first non-empty reference wins, in the order Dns, PackingSlip, Part,
                // OtherRef. For example, an empty Dns with packing slip "PS1" shows "PS1".
                var label = "NO INFORMATION";
                if (piece.Dns.IsNotNullEmpty())
                {
                    label = piece.Dns;
                }
                else if (piece.PackingSlip.IsNotNullEmpty())
                {
                    label = piece.PackingSlip;
                }
                else if (piece.Part.IsNotNullEmpty())
                {
                    label = piece.Part;
                }
                else if (piece.OtherRef.IsNotNullEmpty())
                {
                    label = piece.OtherRef;
                }

                view.SetText(Resource.Id.pieceId, label);
            }

            view.FindViewById<LinearLayout>(Resource.Id.imageContainer).Visibility = piece.RequiresImage.ToViewState();
            if (piece.RequiresImage)
            {
                // The denominator 4 matches the photo limit enforced by PieceDetailsActivity.
                var images = $"{piece.ImagePaths.Count}/4";
                view.SetText(Resource.Id.images, images);
            }

            var canRemove = piece.CanRemove && !model.IsLocked;
            var ivRemove = view.FindViewById<ImageView>(Resource.Id.removePiece);
            ivRemove.Visibility = canRemove.ToViewState();
            if (canRemove)
            {
                // The piece is wrapped in a Java object so it can sit in the view's Tag and be
                // read back on click.
                ivRemove.Tag = new TagHolder<Piece>(piece);
                ivRemove.Click += OnRemoveClick;
            }

            view.FindViewById<ImageView>(Resource.Id.ivStatus).SetImageDrawable(StringHelper.GetStatusImage(piece.State, context));
            return view;
        }

        private void OnRemoveClick(object sender, EventArgs e)
        {
            (context as BaseAppCompatActivity).ConfirmAction(() =>
            {
                var piece = ((sender as ImageView).Tag as TagHolder<Piece>).Data;
                // The list is refreshed after removal so Count reflects the shorter transaction.
                transaction.RemovePiece(piece);
                NotifyDataSetChanged();

                if (OnRemoveItem.IsNotNull())
                {
                    OnRemoveItem(this, new EventArgs());
                }
            }, context.GetString(Resource.String.remove_piece));
        }

        public override int Count
        {
            get { return transaction.Pieces.Count; }
        }

        public override Piece this[int index]
        {
            get { return transaction.Pieces[index]; }
        }
    }

}

/*
 * Shows how the current transaction's pieces are spread over the piece states, and on confirm
 * uploads it. The transaction is first split with Fragment, then the resulting list is passed to
 * Service.Commit. While that runs, the service's commit events drive a progress dialog. On success
 * the app is flagged as submitted, this screen finishes and the home screen opens; on failure a
 * toast is shown and the user stays here. InitProgressBar must run in OnCreate before the commit
 * handler is hooked or confirm is pressed.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using CALMENO.Mobile.Routing;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
    [Activity(Theme = "@style/Dicom.Theme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ConfirmationActivity: BaseAppCompatActivity
    {
        /// <summary>
        /// Created once in InitProgressBar; both the commit event handler and the confirm path use
        /// it.
        /// </summary>
        private ProgressDialog ProgressBar;

        protected override int LayoutId => Resource.Layout.ConfirmationActivity;

        protected override int? OptionMenuId => Resource.Menu.ConfirmationMenu;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Title = "Confirmation";
            Icon = Resources.GetDrawable(Resource.Drawable.cancel_icon);

            // The transaction is read once here, so the counts are not refreshed if it changes
            // while this screen is open.
            var transaction = BELLAVANReceiveSmartApp.Service.CurrentTransaction;
            this.SetText(Resource.Id.shipDate, transaction.Shipment.ShipDate);
            this.SetText(Resource.Id.shipNumber, transaction.Shipment.ShipmentNumber);

            // "Scanned" counts every piece that is not MISSING, shown against the number of pieces
            // in the shipment.
            var scanned = transaction.Pieces.Count(p => p.State != PieceState.MISSING);
            // The numerator counts the transaction's pieces, but the denominator counts the
            // shipment's pieces. Eight transaction pieces with two MISSING against a ten-piece
            // shipment show "6/10".
            var shipmentPieces = $"{scanned}/{transaction.Shipment.Pieces.Count}";

            this.SetText(Resource.Id.piecesScanned, shipmentPieces);

            // Each count matches one exact state. A piece in any other state, such as NOT_ARRIVED,
            // adds to the scanned total but to none of these lines.
            var delivered = transaction.Pieces.Count(p => p.State == PieceState.DELIVERED);
            this.SetText(Resource.Id.delivered, delivered.ToString());

            var missing = transaction.Pieces.Count(p => p.State == PieceState.MISSING);
            this.SetText(Resource.Id.missing, missing.ToString());

            var damaged = transaction.Pieces.Count(p => p.State == PieceState.DAMAGED_DELIVERED);
            this.SetText(Resource.Id.damaged, damaged.ToString());

            var late = transaction.Pieces.Count(p => p.State == PieceState.LATE_DELIVERED);
            this.SetText(Resource.Id.late, late.ToString());

            var notLabeled = transaction.Pieces.Count(p => p.State == PieceState.OTHER);
            this.SetText(Resource.Id.notLabeled, notLabeled.ToString());

            var directClose = transaction.Pieces.Count(p => p.State == PieceState.DIRECT_CLOSE_WITH_IMAGE);
            this.SetText(Resource.Id.directClose, directClose.ToString());

            InitProgressBar();
            // Unhooked in OnDestroy so the service does not keep this activity alive.
            Service.CommitStateChanged += CommitStateChanged;
        }

        private void InitProgressBar()
        {
            ProgressBar = new ProgressDialog(this);
            ProgressBar.SetMessage("Please wait while the shipment data is uploaded.");
            // Not cancelable, so the user cannot dismiss the dialog and leave while the upload is
            // still running.
            ProgressBar.SetCancelable(false);
            ProgressBar.SetProgressStyle(ProgressDialogStyle.Horizontal);
            ProgressBar.Progress = 0;
            // The range 0 to 100 matches the CompletionPercentage values written in
            // CommitStateChanged.
            ProgressBar.Max = 100;
        }

        /// <summary>
        /// Progress comes from the service's commit events, from 0 to 100.
        /// </summary>
        private void CommitStateChanged(object sender, CommitStateEventArgs e)
        {
            ProgressBar.Progress = e.CompletionPercentage;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.confirm)
            {
                // Shown before the asynchronous work starts. Every exit path below dismisses it,
                // whether it fails or succeeds.
                ProgressBar.Show();
                // The transaction is split into fragments first, then all of them are committed. A
                // failure in either step keeps the user on this screen.
                Service.CurrentTransaction.Fragment().ContinueWith( p =>
                {
                    if (p.IsFaulted)
                    {
                        // These continuations may run off the UI thread; only the toasts are
                        // marshalled with RunOnUiThread.
                        ProgressBar.Dismiss();
                        RunOnUiThread(() => Toast.MakeText(this, "There was a problem saving the transaction, please try again\n" + p.Exception.Message, ToastLength.Long).Show());
                        return;
                    }

                    var transactions = p.Result;
                    // Commit runs only after fragmenting has succeeded, and it receives the
                    // fragment list.
                    Service.Commit(transactions).ContinueWith(r =>
                    {
                        ProgressBar.Dismiss();
                        if (r.IsFaulted)
                        {
                            RunOnUiThread(() => Toast.MakeText(this, "There was a problem saving the transaction, please try again\n" + r.Exception.Message, ToastLength.Long).Show());
                            return;
                        }

                        // Marks the shipment as sent before going back to the home screen.
                        BELLAVANReceiveSmartApp.Submitted = true;
                        Finish();
                        GoTo(Screens.HomeScreen);
                    });
                });
            }

            // Reached at once for every item, confirm included, because the upload continues in
            // the background and is not awaited.
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnDestroy()
        {
            Service.CommitStateChanged -= CommitStateChanged;
            base.OnDestroy();
        }
    }
}

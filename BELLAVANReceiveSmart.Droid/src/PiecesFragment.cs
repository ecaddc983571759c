/*
 * Screen for checking off the pieces of the transaction shown by the current route's view model.
 * Waybills come from three sources: the app-wide Bluetooth scanner, the camera scanner and the
 * typed field. All of them go through ResolveItem, which filters them, asks the service through
 * PreSetPiece, may ask the user to confirm, and then hands the result to SetPieceStatus.
 * SetPieceStatus stores the piece on the transaction and refreshes the count, the last-scanned
 * label and the list. When the view model is locked, scanning, list taps and the footer are
 * switched off.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Util;
using Dicom.Express.MonoDroid;
using Dicom.BELLAVANReceiveSmart.Services;
using Android.Views.InputMethods;
using System.Text;

namespace Dicom.BELLAVANReceiveSmart.Droid {
	public class PiecesFragment : BaseFragment, TextView.IOnEditorActionListener {
		TextView etWayBill;
		TextView tvPieces;
		TextView tvLastScannedItem;
		LinearLayout llLastItem;

		ScanTransaction transaction;
		public PiecesAdapter adapter;
		ScanditScanner scanner;
		ShipmentReconciliationViewModel model;

		ProgressDialog progressBar;

		public override void OnCreate(Bundle savedInstanceState) {
			base.OnCreate(savedInstanceState);
			// The current route's view model must be a ShipmentReconciliationViewModel, because
			// the fragment uses the model and its transaction throughout.
			this.model = this.AppRouter.Current.ViewModel as ShipmentReconciliationViewModel;
			this.transaction = this.model.DisplayedTransaction;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
			View view = inflater.Inflate(Resource.Layout.Pieces, null);
			this.etWayBill = view.FindViewById<TextView>(Resource.Id.etWayBill);
			// Typed text is upper-cased and stripped of spaces, and input with no letter or digit
			// is dropped.
			this.etWayBill.SetFilters(new Android.Text.IInputFilter[] { new UpperCaseFilter() });

			this.etWayBill.SetOnEditorActionListener(this);
			this.llLastItem = view.FindViewById<LinearLayout>(Resource.Id.llLastItem);
			// Stays hidden until SetPieceStatus sets the first piece.
			this.llLastItem.Visibility = ViewStates.Invisible;
			this.tvPieces = view.FindViewById<TextView>(Resource.Id.tvPieces);
			this.tvLastScannedItem = view.FindViewById<TextView>(Resource.Id.tvLastScannedItem);
			var lstPieces = view.FindViewById<ListView>(Resource.Id.lstPieces);
			this.adapter = new PiecesAdapter(this.Activity, this.model);
			lstPieces.Adapter = this.adapter;
			// A locked model shows the list read-only, so tapping a piece does nothing.
			if (!model.IsLocked) {
				lstPieces.ItemClick += this.OnListItemClick;
			}
            
			this.adapter.OnRemoveItem += this.OnRemoveClick;
			this.SetPiecesCount();

			this.scanner = new ScanditScanner(this.Activity);
			this.scanner.TopText = "Please scan all pieces for this shipment.";
			this.scanner.BarcodeScanned += this.OnCameraScan;
            
			var cameraImageView = view.FindViewById<ImageView>(Resource.Id.imgCameraIcon);
            
			if (!this.model.IsLocked) {
				// The Bluetooth scanner lives on the app object and outlives this fragment.
				// Removing the handler first keeps a re-created view from subscribing twice and
				// resolving each scan twice.
				BELLAVANReceiveSmartApp.BluetoothScanner.OnScanResult -= this.OnBluetoothScan;
				BELLAVANReceiveSmartApp.BluetoothScanner.OnScanResult += this.OnBluetoothScan;
				cameraImageView.Click += this.OnCameraScanClick;
			}
            
			var btnNoLabel = view.FindViewById<Button>(Resource.Id.btnNoLabel);
			btnNoLabel.Click += this.OnNoLabelClick;
			// No-label entry is offered only on a shipment that is not resolved, not locked and
			// not misdirected.
			btnNoLabel.Visibility = (!this.transaction.IsResolved && !this.model.IsLocked && !this.transaction.Shipment.IsMisdirected).ToViewState();

			var footer = view.FindViewById<LinearLayout>(Resource.Id.llFooter);
			footer.Visibility = (!this.model.IsLocked).ToViewState();

			return view;
		}

		public override void OnResume() {
			base.OnResume();
			this.SetPiecesCount();
		}

		private void OnRemoveClick(object sender, EventArgs e) {
			this.SetPiecesCount();
		}

		private void OnNoLabelClick(object sender, EventArgs e) {
			// Adds a placeholder piece at the top without setting a waybill, then selects index 0
			// so the Piece screen opens on it.
			this.transaction.Pieces.Insert(0, new Piece {
				State = ItemStatus.NoLabel, ScanTime = DateTime.Now
			});
			transaction.IsDirty = true;
			this.transaction.Pieces.SetSelected(0);
			(this.Activity as BaseAppCompatActivity).GoTo(CALMENO.Mobile.Routing.Screens.Piece);
		}

		private void OnCameraScanClick(object sender, EventArgs e) {
			this.scanner.Start();
		}

		private void OnBluetoothScan(object sender, BarcodeScanEventArgs e) {
			if (!e.HasError && e.Data.IsNotNullEmpty()) {
				this.ResolveItem(e.Data, EntryType.Scanner);
			}
		}

		private void OnCameraScan(object sender, BarcodeScanEventArgs e) {
			if (!e.HasError && e.Data.IsNotNullEmpty()) {
				this.ResolveItem(e.Data, EntryType.Scanner);
			}
		}

		private void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e) {
			this.transaction.Pieces.SetSelected(e.Position);
			(this.Activity as BaseAppCompatActivity).GoTo(CALMENO.Mobile.Routing.Screens.Piece, this.model);
		}

		private void SetPiecesCount() {
			// Counts the pieces in any state other than NotScanned against the total: 5 pieces, of
			// which 3 are not NotScanned, give "3/5".
			int pieceCount = this.transaction.Pieces.Count(p => p.State != ItemStatus.NotScanned);
			this.tvPieces.Text = string.Format("{0}/{1}", pieceCount, this.transaction.Pieces.Count);
		}

		public bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e) {
			// Next, Done and ImeNull, which a hardware Enter key sends, all submit the typed
			// waybill.
			if (actionId == ImeAction.Next ||
			    actionId == ImeAction.ImeNull ||
			    actionId == ImeAction.Done) {
				if (this.etWayBill.Text.IsNotNullEmpty()) {
					this.ResolveItem(this.etWayBill.Text, EntryType.Keyboard);
					this.etWayBill.Text = String.Empty;

					// Refocus is posted 25 ms later so it runs after the current editor action has
					// been handled, and the user can type the next waybill straight away.
					new Handler().PostDelayed(() => {
						this.etWayBill.RequestFocus();
					}, 25);
				}
			}
			// Returns true for every action, so the keyboard never applies its default handling,
			// such as moving focus.
			return true;
		}

		async void ResolveItem(string waybill, EntryType type) {
			// Once the transaction is resolved, only a waybill already in the list with state
			// NotReceived is accepted. Unknown waybills and pieces in any other state are refused.
			if (this.transaction.IsResolved) {
				var piece = this.transaction.Pieces.FirstOrDefault(p => p.Waybill == waybill);
				if (piece.IsNull() || piece.State != ItemStatus.NotReceived) {
					Toast.MakeText(this.Activity, "Only missing items may be scanned", ToastLength.Long).Show();
					return;
				}
			}

			string resolution = this.transaction.ResolveState(waybill);
			// For a misdirected shipment, waybills outside it are rejected before any service
			// call. The error sound plays only for scanner input.
			if (this.transaction.Shipment.IsMisdirected && !this.transaction.IsPartOfShipment(waybill)) {
				if (type == EntryType.Scanner) {
					SoundUtils.PlaySound(this.Context, Resource.Raw.error);
				}
				Toast.MakeText(this.Activity, "That barcode isn't part of this shipment", ToastLength.Long).Show();
				return;
			}

			// The spinner blocks input while the service is asked. It is dismissed once
			// PreSetPiece returns or throws a ServiceException, even when a confirmation prompt is
			// still open.
			this.ShowProgressBar();
			try {
				var pieceSettings = await transaction.PreSetPiece(BELLAVANReceiveSmartApp.Service, waybill, resolution);
				if (!pieceSettings.Item4.IsNull()) {
					// When the service returns a transaction whose shipment is not misdirected,
					// and the waybill is not part of this shipment, the user must confirm before
					// the piece is set. The prompt goes through the camera overlay while it is
					// running, and otherwise through an activity dialog.
					if (!pieceSettings.Item4.Shipment.IsMisdirected && !this.transaction.IsPartOfShipment(waybill)) {
						var activity = this.Activity as BaseAppCompatActivity;
						string message = string.Format(this.GetString(Resource.String.NotInShipmentFormatter), waybill);
						if (scanner.IsStarted) {
							scanner.ConfirmAction(async () => await this.SetPieceStatus(pieceSettings, type), null, message);
						} else {
							activity.ConfirmAction(
								async () => await this.SetPieceStatus(pieceSettings, type), message
							);
						}
					} else {
						// The task is not awaited, so the progress dialog is dismissed without
						// waiting for SetPiece to finish.
						this.SetPieceStatus(pieceSettings, type).ContinueWith(r => { });
					}
				} else {
					this.SetPieceStatus(pieceSettings, type).ContinueWith(r => { });
				}
			} catch (CC.Utilities.Services.ServiceException ex) {
				Toast.MakeText(this.Activity, ex.Message, ToastLength.Long).Show();
			}
			this.progressBar.Dismiss();
		}

		/// <summary>
		/// Item1 is the waybill shown as the last scanned item and passed to the scanner. All four
		/// tuple items go to SetPiece unchanged.
		/// </summary>
		async Task SetPieceStatus(Tuple<string, string, bool, ScanTransaction> pieceSettings, EntryType type) {
			try {
				await this.transaction.SetPiece(pieceSettings.Item1, pieceSettings.Item2, pieceSettings.Item3, pieceSettings.Item4);
				// Views are updated through RunOnUiThread, so this method can also be started from
				// the confirmation callbacks.
				this.Activity.RunOnUiThread(() => {
					this.SetPiecesCount();
					this.llLastItem.Visibility = ViewStates.Visible;
					this.tvLastScannedItem.Text = pieceSettings.Item1;
					this.adapter.NotifyDataSetChanged();
					this.scanner.SetIsValidWayBill(pieceSettings.Item1);
					if (type == EntryType.Scanner) {
						SoundUtils.PlaySound(this.Context, Resource.Raw.good);
					}
					transaction.IsDirty = true;
				});
			} catch (CC.Utilities.Services.ServiceException ex) {
				Toast.MakeText(this.Activity, ex.Message, ToastLength.Long).Show();
			}
		}

		private void ShowProgressBar() {
			// A new dialog that cannot be cancelled is created on each call and kept in the field
			// so ResolveItem can dismiss it.
			this.progressBar = new ProgressDialog(Activity);
			this.progressBar.SetMessage("Please wait.");
			this.progressBar.SetProgressStyle(ProgressDialogStyle.Spinner);
			this.progressBar.Indeterminate = true;
			this.progressBar.SetCancelable(false);
			this.progressBar.SetCanceledOnTouchOutside(false);
			this.progressBar.Show();
		}

		public override void OnDestroy() {
			base.OnDestroy();
			// Detaches from the app-wide Bluetooth scanner so later scans no longer reach this
			// destroyed fragment.
			BELLAVANReceiveSmartApp.BluetoothScanner.OnScanResult -= this.OnBluetoothScan;
			this.scanner.BarcodeScanned -= this.OnCameraScan;
			this.scanner = null;
		}
	}
}

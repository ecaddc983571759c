/*
 * Reconciliation screen for the transaction in the current router entry's view model, hosting the
 * pieces list in a one-page view pager. Next checks the current transaction: while any piece is
 * still not scanned it offers to mark them missing and retries, stops on a failed validation, and
 * otherwise checks misdirects and moves to the summary or confirmation screen with the same model.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using CALMENO.Mobile.Routing;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	[Activity(Theme = "@style/Dicom.Theme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ShipmentReconciliationActivity : BaseAppCompatActivity
	{
		ShipmentReconciliationViewModel model;
		PiecesFragment piecesFragment;

		protected override int LayoutId => Resource.Layout.activity_reconciliation;

		protected override int? OptionMenuId => Resource.Menu.appbar;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// The current router entry must carry a ShipmentReconciliationViewModel; reading it
			// from the router lets a restored stack reopen the same transaction.
			model = AppRouter.Current.ViewModel as ShipmentReconciliationViewModel;
			Title = model.DisplayedTransaction.Shipment.ShipmentNumber;

			piecesFragment = new PiecesFragment();
			var adapter = new ViewPagerAdapter(SupportFragmentManager);
			adapter.AddFrag(piecesFragment, GetString(Resource.String.pieces));
			FindViewById<ViewPager>(Resource.Id.viewPager).Adapter = adapter;
		}

		/// <summary>
		/// The piece screen edits pieces in place, so the list is redrawn on return.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume();
			piecesFragment.adapter?.NotifyDataSetChanged();
		}

		public override bool OnPrepareOptionsMenu(IMenu menu)
		{
			menu.FindItem(Resource.Id.btnNext).SetVisible(model.ShowNext);
			return base.OnPrepareOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.btnNext:
					Next();
					break;
				case Resource.Id.btnHelp:
					GoTo(Screens.Help);
					break;
			}
			return base.OnOptionsItemSelected(item);
		}

		async void Next()
		{
			var transaction = model.CurrentTransaction;
			// Validation runs before the not-scanned check so its message can head the prompt;
			// after marking, Next runs again and validates anew.
			var validation = transaction.Validate();
			if (transaction.Pieces.Any(p => p.State == PieceState.NOT_ARRIVED))
			{
				ConfirmAction(() =>
				{
					transaction.MarkAllPiecesMissing();
					Next();
				}, validation.Item2 + "\nMark them as missing?");
				return;
			}
			if (!validation.Item1)
			{
				Toast.MakeText(this, validation.Item2, ToastLength.Long).Show();
				return;
			}
			await model.CheckMisdirects();
			GoTo(model.NeedMisdirectScreen ? Screens.ShipmentSummary : Screens.Confirmation, model);
		}
	}
}

/*
 * Lists the transactions of the current shipment reconciliation and lets the user open one or move
 * on to confirmation or help. It shares one ShipmentReconciliationViewModel with the
 * reconciliation screen. On entry, the view shows the service's current transaction unlocked;
 * tapping a row switches to that transaction in locked mode before navigating.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using CALMENO.Mobile.Routing;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	[Activity(Theme = "@style/Dicom.Theme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ShipmentSummaryActivity : BaseAppCompatActivity
	{
		private MisdirectAdapter adapter;
        private ShipmentReconciliationViewModel model;

        protected override int? OptionMenuId => Resource.Menu.appbar;
		protected override int LayoutId => Resource.Layout.activity_shipmentsummary;

		protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
			Title = GetText (Resource.String.title_summary);
            Icon = Resources.GetDrawable(Resource.Drawable.ic_summary);
            
            var lvTransactions = FindViewById<ListView>(Resource.Id.lvTransactions);

            // The view model comes from the router's current navigation entry and is used as a
            // ShipmentReconciliationViewModel.
            model = AppRouter.Current.ViewModel as ShipmentReconciliationViewModel;
            model.DisplayedTransaction = Service.CurrentTransaction;
            model.IsLocked = false;
            adapter = new MisdirectAdapter(this, model);
            lvTransactions.Adapter = adapter;
            lvTransactions.ItemClick += OnItemClick;
        }

		private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
            model.IsLocked = true;
            model.DisplayedTransaction = adapter[e.Position];
            // The same model instance is passed on, so the reconciliation screen opens on the
            // tapped transaction.
            var nav = new NavItem(Screens.ShipmentReconciliation, model);
			AppRouter.GoTo(nav,false, this);
		}

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.btnNext:
                    GoTo(Screens.Confirmation);
                    break;
                case Resource.Id.btnHelp:
                    GoTo(Screens.Help);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}

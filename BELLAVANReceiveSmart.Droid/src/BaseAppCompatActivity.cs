/*
 * Shared base for the app's support-library screens: subclasses supply a layout id and optionally
 * a menu id, and get router navigation, the web service and a yes/no confirmation dialog. Every
 * OnPause saves the router's stack, so the stack kept on the device follows each screen change.
 * GoTo pushes without finishing the caller, while Pop lets the router decide whether the stack
 * shrinks before the activity finishes.
 */
using System;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using CALMENO.Mobile.Routing;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	/// <summary>
	/// Sets the content view from LayoutId and the options menu from OptionMenuId; back and the
	/// toolbar's navigation icon leave through the router.
	/// </summary>
	public abstract class BaseAppCompatActivity : AppCompatActivity
	{
		Drawable icon;

		public DicomRouter AppRouter => BELLAVANReceiveSmartApp.AppRouter;

		public WebApiService Service => BELLAVANReceiveSmartApp.Service;

		protected abstract int LayoutId { get; }

		protected virtual int? OptionMenuId => null;

		protected int FragmentId => Resource.Id.fragment_container;

		protected string ToolbarTitle
		{
			get { return Title; }
			set { Title = value; }
		}

		/// <summary>
		/// Setting an icon also turns on the up affordance; with no support action bar both calls
		/// are skipped and only the field changes.
		/// </summary>
		protected Drawable Icon
		{
			get { return icon; }
			set
			{
				icon = value;
				SupportActionBar?.SetDisplayHomeAsUpEnabled(true);
				SupportActionBar?.SetHomeAsUpIndicator(value);
			}
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(LayoutId);
		}

		protected override void OnPause()
		{
			base.OnPause();
			AppRouter?.Save();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (OptionMenuId.HasValue)
			{
				MenuInflater.Inflate(OptionMenuId.Value, menu);
			}
			// Returning false when no menu id is set tells Android to show no menu.
			return OptionMenuId.HasValue;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Android.Resource.Id.Home)
			{
				OnBackPressed();
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}

		public override void OnBackPressed()
		{
			Pop();
		}

		public void GoTo(Screens screen, IViewModel viewModel = null)
		{
			GoTo(new NavItem(screen, viewModel));
		}

		public void GoTo(NavItem item)
		{
			AppRouter.GoTo(item, false, this);
		}

		public void Pop()
		{
			AppRouter.Pop(this);
		}

		public void ConfirmAction(Action action, string message)
		{
			var dialog = ConfirmDialog.Create();
			dialog.Message = message;
			dialog.ConfirmAction = action;
			dialog.Show(SupportFragmentManager, "ConfirmAction");
		}
	}
}

// Stand-in of the device for the app: the Android support libraries and Android.Preferences.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Stubs;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace Android.Support.V4.App
{
	public class Fragment : Android.App.Fragment
	{
		public new FragmentActivity Activity => (FragmentActivity)base.Activity;
		public new FragmentManager FragmentManager => (FragmentManager)base.FragmentManager;
	}

	public class FragmentManager : Android.App.FragmentManager
	{
		internal FragmentManager(Android.App.Activity activity) : base(activity) { }
		public new FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
	}

	public class FragmentTransaction : Android.App.FragmentTransaction
	{
		internal FragmentTransaction(FragmentManager manager) : base(manager) { }
		public FragmentTransaction Replace(int containerViewId, Fragment fragment) => (FragmentTransaction)DoReplace(containerViewId, fragment, null);
		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => (FragmentTransaction)DoReplace(containerViewId, fragment, tag);
	}

	public class DialogFragment : Fragment
	{
		public Dialog Dialog { get; private set; }
		public bool Cancelable { get; set; } = true;

		public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);
		public virtual void Show(FragmentManager manager, string tag) => manager.BeginTransaction().DoAdd(0, this, tag).Commit();
		public void Dismiss() => Dialog?.Dismiss();

		internal override void Created(ViewGroup parent)
		{
			Dialog = OnCreateDialog(null);
			Dialog.owner = this;
			Dialog.SetCancelable(Cancelable);
			base.Created(Dialog.content);
			Dialog.Show();
		}

		internal void Dismissed() => FragmentManager?.BeginTransaction().DoRemove(this).Commit();
	}

	public class FragmentActivity : Android.App.Activity
	{
		FragmentManager support;
		public FragmentManager SupportFragmentManager => support ??= new FragmentManager(this);
		internal override IEnumerable<Android.App.FragmentManager> Managers => base.Managers.Concat(support == null ? new Android.App.FragmentManager[0] : new[] { support });
	}
}

namespace Android.Support.V4.Content
{
	public class FileProvider : Java.Lang.Object
	{
		public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
		{
			if (!AppRes.Providers().Contains(authority))
				throw new IllegalArgumentException("Couldn't find meta-data for provider with authority " + authority);
			// Only checks that the authority is declared in the manifest and puts the absolute
			// path in the URI; the support FileProvider maps the file through its configured paths
			// and throws IllegalArgumentException for a file outside them.
			return Android.Net.Uri.Content(authority, file.AbsolutePath);
		}
	}
}

namespace Android.Support.V4.View
{
	public abstract class PagerAdapter : Java.Lang.Object
	{
		public abstract int Count { get; }
		public virtual ICharSequence GetPageTitleFormatted(int position) => null;
		/// <summary>
		/// Empty here, so pages are not refreshed; on Android this makes the ViewPager update its
		/// pages from the adapter.
		/// </summary>
		public virtual void NotifyDataSetChanged() { }
	}

	public class ViewPager : ViewGroup
	{
		PagerAdapter adapter;
		public ViewPager(Context context) : base(context) { }

		public PagerAdapter Adapter
		{
			get => adapter;
			set { adapter = value; Device.Post(() => (value as Android.Support.V4.App.FragmentPagerAdapter)?.Show(this)); }
		}
	}
}

namespace Android.Support.V4.App
{
	public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
	{
		readonly FragmentManager manager;
		protected FragmentPagerAdapter(FragmentManager fm) { manager = fm; }
		public abstract Fragment GetItem(int position);

		internal void Show(Android.Support.V4.View.ViewPager pager)
		{
			// Only page 0 is ever added, and only for a FragmentPagerAdapter; Android's ViewPager
			// also creates neighbouring pages within its offscreen limit and can swipe between
			// pages.
			if (Count > 0 && manager.FindFragmentById(pager.Id) == null)
				manager.Add(GetItem(0), pager.Id, "android:switcher:" + pager.Id + ":0");
		}
	}
}

namespace Android.Support.V7.App
{
	public class ActionBar : Android.App.ActionBar { }

	public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
	{
		public ActionBar SupportActionBar { get; } = new ActionBar();
		public override Android.App.ActionBar ActionBar => SupportActionBar;
	}
}

namespace Android.Preferences
{
	public class Preference : Java.Lang.Object
	{
		public Preference(Context context) { Context = context; }
		public Context Context { get; }
		public string Key { get; set; }
		public string Title { get; set; }
		public string Summary { get; set; }
		public Intent Intent { get; set; }
		internal virtual string Value => null;

		internal virtual void Click()
		{
			if (Intent != null)
				Context.StartActivity(Intent);
		}
	}

	public class PreferenceGroup : Preference
	{
		internal readonly List<Preference> items = new List<Preference>();
		public PreferenceGroup(Context context) : base(context) { }
	}

	public class PreferenceScreen : PreferenceGroup
	{
		public PreferenceScreen(Context context) : base(context) { }
	}

	public class PreferenceCategory : PreferenceGroup
	{
		public PreferenceCategory(Context context) : base(context) { }
	}

	public class EditTextPreference : Preference
	{
		public EditTextPreference(Context context) : base(context) { }
		public string Text
		{
			get => PreferenceManager.GetDefaultSharedPreferences(Context).GetString(Key, null);
			set => PreferenceManager.GetDefaultSharedPreferences(Context).Edit().PutString(Key, value).Commit();
		}
		internal override string Value => Text;

		internal override void Click()
		{
			var edit = new EditText(Context) { Text = Text };
			edit.name = "edit";
			new AlertDialog.Builder(Context).SetTitle(Title).SetView(edit)
				.SetPositiveButton("OK", (s, e) => Text = edit.Text)
				.SetNegativeButton("Cancel", null).Show();
		}
	}

	public static class PreferenceManager
	{
		public static ISharedPreferences GetDefaultSharedPreferences(Context context) => context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
	}

	public class PreferenceFragment : Android.App.Fragment
	{
		public PreferenceScreen PreferenceScreen { get; set; }

		public void AddPreferencesFromResource(int preferencesResId) => PreferenceScreen = (PreferenceScreen)Build(AppRes.Xml("xml", preferencesResId));

		Preference Build(XElement e)
		{
			// Elements other than these three, such as CheckBoxPreference or ListPreference,
			// become a plain Preference with no stored value, while Android inflates the named
			// class.
			Preference p = e.Name.LocalName switch
			{
				"PreferenceScreen" => new PreferenceScreen(Activity),
				"PreferenceCategory" => new PreferenceCategory(Activity),
				"EditTextPreference" => new EditTextPreference(Activity),
				_ => new Preference(Activity)
			};
			p.Key = AppRes.Attr(e, "key");
			p.Title = AppRes.Text(AppRes.Attr(e, "title"));
			p.Summary = AppRes.Text(AppRes.Attr(e, "summary"));
			var i = e.Element("intent");
			if (i != null)
			{
				p.Intent = new Intent(AppRes.Attr(i, "action"));
				if (AppRes.Attr(i, "targetClass") != null)
					p.Intent.SetComponent(new ComponentName(AppRes.Attr(i, "targetPackage"), AppRes.Attr(i, "targetClass")));
				foreach (var x in i.Elements("extra"))
					p.Intent.PutExtra(AppRes.Attr(x, "name"), AppRes.Attr(x, "value"));
			}
			if (p is PreferenceGroup g)
				g.items.AddRange(e.Elements().Where(c => c.Name.LocalName != "intent").Select(Build));
			return p;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var list = new LinearLayout(Activity);
			void Add(Preference p)
			{
				if (p is PreferenceGroup g)
					g.items.ForEach(Add);
				// Nested groups are flattened into one list and a nested screen without an intent
				// gets no row; Android shows a nested PreferenceScreen as one entry that opens its
				// children on a screen of their own.
				if (p is PreferenceScreen && p.Intent == null)
					return;
				var v = new PreferenceView(Activity, p);
				v.name = p.Key ?? p.Title;
				list.AddView(v);
			}
			if (PreferenceScreen != null)
				Add(PreferenceScreen);
			return list;
		}

		sealed class PreferenceView : TextView
		{
			readonly Preference pref;
			public PreferenceView(Context context, Preference pref) : base(context) { this.pref = pref; Click += (s, e) => pref.Click(); }
			internal override string Shown => string.Join(" | ", new[] { pref.Title, pref.Value ?? pref.Summary }.Where(s => !string.IsNullOrEmpty(s)));
		}
	}
}

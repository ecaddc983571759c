// Stand-in of the device for the app: Android.App activities, dialogs and fragments.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Stubs;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }
	public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
		public bool Debuggable { get; set; }
		public string Label { get; set; }
		public string Theme { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public string Theme { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
	}

	public class Application : ContextWrapper
	{
		public Application() { }
		protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		public virtual void OnCreate() { }
		public virtual void OnTerminate() { }
	}

	public class ActionBar : Java.Lang.Object
	{
		/// <summary>
		/// These ActionBar methods do nothing in this stub, while Android hides the bar, shows the
		/// up arrow and sets its icon.
		/// </summary>
		public void Hide() { }
		public void SetDisplayHomeAsUpEnabled(bool value) { }
		public void SetHomeAsUpIndicator(Drawable indicator) { }
		public void SetHomeAsUpIndicator(int resId) { }
	}

	public class Activity : ContextWrapper
	{
		internal readonly FrameLayout content;
		internal readonly Menu menu = new Menu();
		internal Activity caller;
		internal int requestCode = -1, state;
		internal bool stopped;
		internal Result result;
		internal Intent resultData;
		internal bool menuDirty = true;
		FragmentManager fragments;

		public Activity() { content = new FrameLayout(this); }
		protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : this() { }

		public Intent Intent { get; set; }
		public string Title { get; set; }
		internal bool IsDestroyed => state < 0;
		public bool IsTaskRoot => Device.Stack.FirstOrDefault() == this;
		public Application Application => Device.App;
		public LayoutInflater LayoutInflater => LayoutInflater.From(this);
		public virtual MenuInflater MenuInflater => new MenuInflater(this);
		public virtual ActionBar ActionBar { get; } = new ActionBar();
		public FragmentManager FragmentManager => fragments ??= new FragmentManager(this);
		internal virtual IEnumerable<FragmentManager> Managers => fragments == null ? new FragmentManager[0] : new[] { fragments };

		public void SetTitle(int titleId) => Title = GetString(titleId);
		public virtual void SetContentView(int layoutResID) { content.RemoveAllViews(); AppRes.Inflate(this, layoutResID, content); }
		public virtual void SetContentView(View view) { content.RemoveAllViews(); content.AddView(view); }
		public T FindViewById<T>(int id) where T : View => content.FindViewById<T>(id);
		public View FindViewById(int id) => content.FindViewById(id);
		public virtual void Finish() => Device.Finish(this);
		public void StartActivityForResult(Intent intent, int requestCode) => Device.Start(this, intent, requestCode);
		public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);
		public void RunOnUiThread(Action action) { if (Device.OnUiThread) action(); else Device.Post(action); }
		public virtual void InvalidateOptionsMenu() { menuDirty = true; }

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnRestart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnSaveInstanceState(Bundle outState) { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		public virtual void OnBackPressed() => Finish();
		public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
		public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

		internal void Create(Bundle b) => OnCreate(b);
		internal void Start(bool restart) { if (restart) OnRestart(); OnStart(); }
		internal void Resume() => OnResume();
		internal void Pause() => OnPause();
		internal void Save(Bundle b) => OnSaveInstanceState(b);
		internal void Stop() => OnStop();
		internal void Destroy() => OnDestroy();
		internal void Result(int code, Result r, Intent data) => OnActivityResult(code, r, data);
	}

	public class Dialog : Java.Lang.Object
	{
		internal readonly FrameLayout content;
		internal Fragment owner;
		internal string title, message;
		internal bool cancelable = true;

		public Dialog(Context context) { Context = context; content = new FrameLayout(context); }
		public Context Context { get; }
		public bool IsShowing { get; private set; }

		public void SetTitle(string value) => title = value;
		public void SetTitle(int titleId) => title = Context.GetString(titleId);
		public void SetCancelable(bool flag) => cancelable = flag;
		/// <summary>
		/// Ignored in this stub, unlike Android, which uses the flag to cancel the dialog when the
		/// user touches outside it.
		/// </summary>
		public void SetCanceledOnTouchOutside(bool cancel) { }
		public void SetContentView(View view) { content.RemoveAllViews(); content.AddView(view); }
		public T FindViewById<T>(int id) where T : View => content.FindViewById<T>(id);

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnStop() { }
		internal virtual void Started() => OnStart();

		/// <summary>
		/// Each Show of a dialog that is not showing calls OnCreate again here, while Android calls
		/// a dialog's OnCreate only the first time it is shown.
		/// </summary>
		public void Show() => Device.Ui(() =>
		{
			if (IsShowing)
				return;
			IsShowing = true;
			OnCreate(null);
			Device.Dialogs.Add(this);
			Started();
		});

		public void Dismiss() => Device.Ui(() =>
		{
			if (!IsShowing)
				return;
			IsShowing = false;
			Device.Dialogs.Remove(this);
			OnStop();
			(owner as Android.Support.V4.App.DialogFragment)?.Dismissed();
		});

		public void Cancel()
		{
						Dismiss();
		}

		internal virtual bool Press(bool positive)
		{
			if (positive || !cancelable)
				return false;
			Cancel();
			return true;
		}

		internal virtual string Shown => string.Join(" | ", new[] { title, message }.Where(s => !string.IsNullOrEmpty(s)));
	}

	public class AlertDialog : Dialog
	{
		internal readonly Dictionary<int, (string text, EventHandler<DialogClickEventArgs> handler)> buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

		protected AlertDialog(Context context) : base(context) { }
		public void SetMessage(string value) => message = value;

		internal override bool Press(bool positive)
		{
			if (!buttons.TryGetValue(positive ? -1 : -2, out var b))
				return base.Press(positive);
			b.handler?.Invoke(this, new DialogClickEventArgs(positive ? -1 : -2));
			Dismiss();
			return true;
		}

		internal override string Shown => base.Shown + string.Concat(buttons.OrderByDescending(b => b.Key).Select(b => " [" + (b.Key == -1 ? "ok" : b.Key == -2 ? "cancel" : "neutral") + ": " + b.Value.text + "]"));

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog dialog;
			public Builder(Context context) { dialog = new AlertDialog(context); }
			Builder Set(Action a) { a(); return this; }
			string S(int id) => dialog.Context.GetString(id);
			public Builder SetTitle(string title) => Set(() => dialog.title = title);
			public Builder SetTitle(int titleId) => SetTitle(S(titleId));
			public Builder SetMessage(string message) => Set(() => dialog.message = message);
			public Builder SetMessage(int messageId) => SetMessage(S(messageId));
			public Builder SetCancelable(bool cancelable) => Set(() => dialog.cancelable = cancelable);
			public Builder SetView(View view) => Set(() => dialog.SetContentView(view));
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Set(() => dialog.buttons[-1] = (text, handler));
			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(S(textId), handler);
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Set(() => dialog.buttons[-2] = (text, handler));
			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(S(textId), handler);
			/// <summary>
			/// Returns the same dialog on every call in this stub, while Android's builder makes a
			/// new AlertDialog each time Create is called.
			/// </summary>
			public AlertDialog Create() => dialog;
			public AlertDialog Show() { dialog.Show(); return dialog; }
		}
	}

	public class ProgressDialog : AlertDialog
	{
		ProgressDialogStyle style;
		public ProgressDialog(Context context) : base(context) { }
		int progress;
		public int Progress
		{
			get => progress;
			set
			{
				if (IsShowing && value != progress && style == ProgressDialogStyle.Horizontal)
					Device.Print($"progress: {value}/{Max}");
				progress = value;
			}
		}
		public int Max { get; set; } = 100;
		public bool Indeterminate { get; set; }
		public void SetProgressStyle(ProgressDialogStyle style) => this.style = style;
		internal override string Shown => base.Shown + (style == ProgressDialogStyle.Horizontal ? $" ({Progress}/{Max})" : " (...)");
	}

	public class Fragment : Java.Lang.Object
	{
		internal Activity activity;
		internal FragmentManager manager;
		internal int container, state;
		internal string tag;
		internal View view;

		public Activity Activity => activity;
		public Context Context => activity;
		public View View => view;
		public string Tag => tag;
		public FragmentManager FragmentManager => manager;
		public Android.Content.Res.Resources Resources => activity.Resources;

		public string GetString(int resId) => activity.GetString(resId);
		public string GetString(int resId, params Java.Lang.Object[] formatArgs) => activity.GetString(resId, formatArgs);
		public void StartActivity(Intent intent) => activity.StartActivity(intent);
		public void StartActivityForResult(Intent intent, int requestCode) => activity.StartActivityForResult(intent, requestCode);

		public virtual void OnAttach(Context context) { }
		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnStart() { }
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		public virtual void OnStop() { }
		public virtual void OnDestroy() { }
		public virtual void OnSaveInstanceState(Bundle outState) { }
		public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

		internal virtual void Created(ViewGroup parent)
		{
			view = OnCreateView(LayoutInflater.From(activity), parent, null);
			if (view != null)
			{
				parent?.AddView(view);
			}
		}

		internal void MoveTo(int target)
		{
			while (state < target)
				switch (++state)
				{
					case 1: OnAttach(activity); OnCreate(null); Created(container == 0 ? null : activity.FindViewById(container) as ViewGroup); break;
					case 2: OnStart(); break;
					case 3: OnResume(); break;
				}
			while (state > target)
				switch (state--)
				{
					case 3: OnPause(); break;
					case 2: OnStop(); break;
					case 1:
						view?.parent?.RemoveView(view);
						OnDestroy();
						view = null;
						break;
				}
		}
	}

	public class FragmentManager : Java.Lang.Object
	{
		internal readonly Activity activity;
		internal readonly List<Fragment> added = new List<Fragment>();
		internal FragmentManager(Activity activity) { this.activity = activity; }

		public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
		internal Fragment FindFragmentById(int id) => added.LastOrDefault(f => f.container == id);

		internal void Add(Fragment f, int container, string tag)
		{
			f.activity = activity;
			f.manager = this;
			f.container = container;
			f.tag = tag;
			added.Add(f);
			f.MoveTo(Math.Max(1, activity.state));
		}

		internal void Remove(Fragment f)
		{
			if (added.Remove(f))
				f.MoveTo(0);
			f.activity = null;
		}

		internal void Dispatch(int state)
		{
			foreach (var f in added.ToList())
				f.MoveTo(Math.Max(state, 0));
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager manager;
		readonly List<Action> ops = new List<Action>();
		internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }
		FragmentTransaction Op(Action a) { ops.Add(a); return this; }
		internal FragmentTransaction DoAdd(int id, Fragment f, string tag) => Op(() => manager.Add(f, id, tag));
		internal FragmentTransaction DoRemove(Fragment f) => Op(() => manager.Remove(f));
		internal FragmentTransaction DoReplace(int id, Fragment f, string tag) => Op(() =>
		{
			foreach (var old in manager.added.Where(o => o.container == id).ToList())
				manager.Remove(old);
			manager.Add(f, id, tag);
		});

		public FragmentTransaction Replace(int containerViewId, Fragment fragment) => DoReplace(containerViewId, fragment, null);
		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => DoReplace(containerViewId, fragment, tag);
		/// <summary>
		/// Always returns 0 here, while Android returns the back stack entry id when the
		/// transaction was added to the back stack and a negative number otherwise.
		/// </summary>
		public int Commit() { var a = ops.ToList(); Device.Post(() => a.ForEach(o => o()), 0, manager); return 0; }
	}
}

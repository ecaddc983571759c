// Stand-in of the device for the app: the device, its UI thread, activity stack and the API the shell and tests drive it with.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Activity = Android.App.Activity;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace Android
{
	public static class Resource
	{
		public static class Id { public const int Home = 16908332; }
	}
}

namespace Android.Stubs
{
	public static class Device
	{
		public static event Action<string> ScannerRead;
		public static event Action<string> Logged;
		public static readonly List<string> Log = new List<string>();
		public static string DataDir { get; private set; }

		internal static Application App;
		internal static readonly List<Activity> Stack = new List<Activity>();
		internal static readonly List<Dialog> Dialogs = new List<Dialog>();
		internal static readonly List<(BroadcastReceiver, IntentFilter, Context)> Receivers = new List<(BroadcastReceiver, IntentFilter, Context)>();
		internal static readonly ClipboardManager Clipboard = new ClipboardManager();
		internal static View Focused;
		static Assembly app;

		static readonly object gate = new object();
		static readonly List<(long due, Action action, object token)> queue = new List<(long, Action, object)>();
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static Thread ui;
		static bool busy;
		static long http;
		static readonly ActivityListener listener = new ActivityListener
		{
			ShouldListenTo = s => s.Name == "System.Net.Http",
			Sample = (ref ActivityCreationOptions<ActivityContext> o) => ActivitySamplingResult.PropagationData,
			ActivityStarted = a => Interlocked.Increment(ref http),
			ActivityStopped = a => Interlocked.Decrement(ref http)
		};

		static Device() { ActivitySource.AddActivityListener(listener); }

		internal static bool OnUiThread => Thread.CurrentThread == ui;
		internal static Activity Top => Stack.LastOrDefault();

		internal static void Post(Action action, long delay = 0, object token = null)
		{
			lock (gate)
			{
				queue.Add((clock.ElapsedMilliseconds + delay, action, token));
				Monitor.PulseAll(gate);
			}
		}

		internal static void Ui(Action action) { if (OnUiThread) action(); else Post(action); }

		static void RunPending(object token)
		{
			List<Action> due;
			lock (gate)
			{
				due = queue.Where(q => q.token == token).Select(q => q.action).ToList();
				queue.RemoveAll(q => q.token == token);
			}
			due.ForEach(a => a());
		}

		static void Loop()
		{
			SynchronizationContext.SetSynchronizationContext(new UiContext());
			while (true)
			{
				Action a;
				lock (gate)
				{
					while (true)
					{
						if (ui != Thread.CurrentThread)
							return;
						var now = clock.ElapsedMilliseconds;
						var i = queue.FindIndex(q => q.due <= now);
						if (i >= 0)
						{
							a = queue[i].action;
							queue.RemoveAt(i);
							busy = true;
							break;
						}
						Monitor.Wait(gate, queue.Count == 0 ? 1000 : (int)Math.Max(1, queue.Min(q => q.due) - now));
					}
				}
				try
				{
					a();
					RefreshMenu();
				}
				catch (Exception e)
				{
					// A crash is logged and the loop goes on with the next action, while on
					// Android an uncaught exception on the main thread ends the app.
					Print("crash: " + e.GetType().Name + ": " + e.Message);
					Console.Error.WriteLine(e);
				}
				finally
				{
					lock (gate)
						busy = false;
				}
			}
		}

		sealed class UiContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => Device.Post(() => d(state));
			public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
			public override SynchronizationContext CreateCopy() => this;
		}

		static T Run<T>(Func<T> f)
		{
			if (OnUiThread)
				return f();
			var t = new TaskCompletionSource<T>();
			Post(() =>
			{
				try { t.SetResult(f()); }
				catch (Exception e) { t.SetException(e); }
			});
			try { return t.Task.GetAwaiter().GetResult(); }
			finally { WaitIdle(); }
		}

		static void Run(Action a) => Run(() => { a(); return 0; });

		static bool Idle()
		{
			lock (gate)
				if (busy || queue.Any(q => q.due <= clock.ElapsedMilliseconds + 2000))
					return false;
			var busyPool = BusyPool();
			floor = Math.Min(floor, busyPool);
			return Interlocked.Read(ref http) == 0 && ThreadPool.PendingWorkItemCount == 0 && busyPool <= floor;
		}

		static int floor;

		static int BusyPool()
		{
			ThreadPool.GetAvailableThreads(out var free, out _);
			ThreadPool.GetMaxThreads(out var max, out _);
			return max - free - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
		}

		public static void WaitIdle(int timeoutMs = 30000)
		{
			if (OnUiThread)
				return;
			var sw = Stopwatch.StartNew();
			for (int quiet = 0; quiet < 4 && sw.ElapsedMilliseconds < timeoutMs; quiet = Idle() ? quiet + 1 : 0)
				Thread.Sleep(15);
		}

		internal static void Print(string line)
		{
			lock (Log)
				Log.Add(line);
			Logged?.Invoke(line);
		}

		internal static Java.IO.File Dir(string relative)
		{
			var d = new Java.IO.File(Path.Combine(DataDir, relative));
			d.Mkdirs();
			return d;
		}

		public static void Boot(Assembly appAssembly, string dataDir, IDictionary<string, string> prefs = null, IEnumerable<KeyValuePair<string, string>> bonded = null, string address = null)
		{
			if (ui != null)
				Shutdown();
			app = appAssembly;
			floor = BusyPool();
			for (int i = 0; i < 10; i++, Thread.Sleep(20))
				floor = Math.Min(floor, BusyPool());
			DataDir = Path.GetFullPath(dataDir);
			Directory.CreateDirectory(DataDir);
			AppRes.Load(app);
			var addressFile = Path.Combine(DataDir, "bluetooth_address");
			if (address != null || !File.Exists(addressFile))
				File.WriteAllText(addressFile, address ?? string.Join(":", Guid.NewGuid().ToByteArray().Take(6).Select(b => b.ToString("X2"))));
			var adapter = new BluetoothAdapter { Address = File.ReadAllText(addressFile).Trim() };
			adapter.bonded.AddRange((bonded ?? new Dictionary<string, string>()).Select(b => new Android.Bluetooth.BluetoothDevice(b.Key, b.Value)));
			BluetoothAdapter.DefaultAdapter = adapter;
			ui = new Thread(Loop) { IsBackground = true, Name = "main" };
			ui.Start();
			Run(() =>
			{
				var type = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
				App = type == null ? new Application() : (Application)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { Java.Lang.Object.NewHandle(), JniHandleOwnership.DoNotTransfer }, null);
				var shared = PreferenceManager.GetDefaultSharedPreferences(App);
				var edit = shared.Edit();
				foreach (var p in prefs ?? new Dictionary<string, string>())
					if (shared.GetString(p.Key, null) == null)
						edit.PutString(p.Key, p.Value);
				edit.Commit();
				App.OnCreate();
				var main = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
				App.StartActivity(new Intent(App, main));
				Post(() => Print(ScreenText().TrimEnd()));
			});
		}

		static void Shutdown()
		{
			lock (gate)
			{
				ui = null;
				queue.Clear();
				Monitor.PulseAll(gate);
			}
			ScannerRead = null;
			Stack.Clear();
			Dialogs.Clear();
			lock (Receivers)
				Receivers.Clear();
			SharedPrefs.Reset();
		}

		internal static Type Resolve(Intent intent)
		{
			var c = intent.Component;
			if (c != null)
				return c.Type ?? app.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) &&
					new[] { t.FullName, t.GetCustomAttribute<RegisterAttribute>()?.Name?.Replace('/', '.') }.Contains(c.ClassName, StringComparer.OrdinalIgnoreCase));
			return intent.Action == MediaStore.ActionImageCapture ? typeof(CameraApp) : null;
		}

		internal static void Start(Context from, Intent intent, int requestCode) => Post(() =>
		{
			// An intent that no app activity resolves opens a placeholder screen here, unlike
			// Android, which throws ActivityNotFoundException.
			var type = Resolve(intent) ?? typeof(SystemScreen);
			var top = Top;
			if ((intent.Flags & ActivityFlags.ClearTask) != 0)
				Stack.ToList().ForEach(Close);
			var a = (Activity)Activator.CreateInstance(type, true);
			a.Intent = intent;
			if (requestCode >= 0 && from is Activity f)
			{
				a.caller = f;
				a.requestCode = requestCode;
			}
			if (top != null && Stack.Contains(top))
				Move(top, 2);
			Stack.Add(a);
			Move(a, 3);
			if (top != null && Stack.Contains(top))
				Move(top, 1);
		});

		static void Close(Activity a)
		{
			Stack.Remove(a);
			Move(a, -1);
		}

		internal static void Finish(Activity a) => Post(() =>
		{
			if (!Stack.Contains(a))
				return;
			var wasTop = a == Top;
			Move(a, Math.Min(a.state, 2));
			Stack.Remove(a);
			var below = Top;
			if (wasTop && below != null)
				Move(below, 2);
			if (a.caller != null && !a.caller.IsDestroyed)
				a.caller.Result(a.requestCode, a.result, a.resultData);
			if (wasTop && below != null)
				Move(below, 3);
			Move(a, -1);
		});

		static void Move(Activity a, int target)
		{
			while (a.state < target)
			{
				switch (++a.state)
				{
					case 1: a.Create(null); a.Managers.ToList().ForEach(m => RunPending(m)); break;
					case 2: a.Start(a.stopped); break;
					case 3: a.Resume(); break;
				}
				a.Managers.ToList().ForEach(m => m.Dispatch(a.state));
			}
			while (a.state > target && a.state > 0)
			{
				a.Managers.ToList().ForEach(m => m.Dispatch(a.state - 1));
				switch (a.state--)
				{
					case 3: a.Pause(); break;
					// Save runs before Stop on every stop, even when the activity is finishing.
					// The stub reports API 28, where Android calls OnSaveInstanceState after
					// OnStop and skips it for a finishing activity.
					case 2: a.Save(new Bundle()); a.Stop(); a.stopped = true; break;
					case 1:
						Dialogs.Where(d => d.Context == a).ToList().ForEach(d => d.Dismiss());
						a.Destroy();
						a.state = -1;
						break;
				}
			}
		}

		static void RefreshMenu()
		{
			var a = Top;
			if (a == null || a.state != 3 || !a.menuDirty)
				return;
			a.menuDirty = false;
			a.menu.Clear();
			a.OnCreateOptionsMenu(a.menu);
			a.OnPrepareOptionsMenu(a.menu);
		}

		internal static void Broadcast(Context from, Intent intent)
		{
			lock (Receivers)
				foreach (var r in Receivers.Where(r => r.Item2.actions.Contains(intent.Action)).ToList())
					Post(() => r.Item1.OnReceive(r.Item3, intent));
		}

		internal static void Export(Context context, string name, View view)
		{
			var m = context.GetType().GetMethods().FirstOrDefault(x => (x.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name ?? x.Name) == name && x.GetParameters().Length == 1)
				?? throw new Java.Lang.IllegalStateException("Could not find method " + name + "(View) in a parent or ancestor Context");
			try { m.Invoke(context, new object[] { view }); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		internal static bool Showing(View v)
		{
			for (; v != null; v = v.parent)
				if (v.Visibility != ViewStates.Visible)
					return false;
			return true;
		}

		static IEnumerable<View> Walk(View v, bool rows)
		{
			if (v.Visibility != ViewStates.Visible)
				yield break;
			yield return v;
			var kids = (v as ViewGroup)?.children.ToList() ?? new List<View>();
			if (rows && v is ListView lv)
				kids.AddRange(lv.Rows());
			foreach (var k in kids)
				foreach (var x in Walk(k, rows))
					yield return x;
		}

		internal static string TextOf(View row) => string.Join(" | ", Walk(row, true).Select(v => v.Shown).Where(s => !string.IsNullOrEmpty(s)));

		static IEnumerable<View> Roots()
		{
			var d = Dialogs.LastOrDefault();
			return d != null ? new View[] { d.content } : Top == null ? new View[0] : new View[] { Top.content };
		}

		static View Find(string id, int n = 0) =>
			Roots().SelectMany(r => Walk(r, true)).Where(v => v.IdName == id).Skip(n).FirstOrDefault()
			?? throw new InvalidOperationException("no view " + id + (n > 0 ? " #" + n : "") + " is shown");

		static T Find<T>(string id) where T : View => Find(id) as T ?? throw new InvalidOperationException(id + " is not a " + typeof(T).Name);

		public static void Tap(string id, int n = 0) => Run(() => Find(id, n).PerformClick());

		public static void Type(string id, string text) => Run(() =>
		{
			var v = Find<TextView>(id);
			v.RequestFocus();
			v.Text = text;
		});

		public static void Ime(string id) => Run(() => Find<TextView>(id).OnEditorAction(ImeAction.Done));

		static T Row<T>(string id, int n) where T : AdapterView
		{
			var v = Find<T>(id);
			return n >= 0 && n < v.Count ? v : throw new InvalidOperationException(id + " has no row " + n);
		}

		public static void Item(string id, int n) => Run(() =>
		{
			var v = Row<AdapterView>(id, n);
			v.PerformItemClick(v.Row(n), n, v.RawAdapter.GetItemId(n));
		});

		public static void Select(string id, int n) => Run(() => Row<Spinner>(id, n).SetSelection(n));

		public static void Menu(string id) => Run(() =>
		{
			var a = Top ?? throw new InvalidOperationException("no activity");
			IMenuItem item = id == "home" ? new MenuItem { ItemId = Android.Resource.Id.Home }
				: a.menu.items.FirstOrDefault(i => i.IsVisible && AppRes.Name(i.ItemId) == id) ?? throw new InvalidOperationException("no menu item " + id);
			a.OnOptionsItemSelected(item);
		});

		public static void Back() => Run(() =>
		{
			var d = Dialogs.LastOrDefault();
			if (d == null)
				Top?.OnBackPressed();
			else if (d.cancelable)
				d.Cancel();
		});

		public static void Ok() => Run(() => Press(true));
		public static void Cancel() => Run(() => Press(false));

		static void Press(bool positive)
		{
			if (!(Dialogs.LastOrDefault() ?? throw new InvalidOperationException("no dialog is open")).Press(positive))
				throw new InvalidOperationException("the dialog has no such button");
		}

		public static void Scan(string code)
		{
			ScannerRead?.Invoke(code);
			WaitIdle();
		}

		public static void Photo(string file) => Run(() =>
		{
			var cam = Top as CameraApp ?? throw new InvalidOperationException("the camera is not open");
			var output = (cam.Intent.GetParcelableExtra(MediaStore.ExtraOutput) as Android.Net.Uri)?.File ?? throw new InvalidOperationException("the camera request names no output file");
			if (!File.Exists(file))
				throw new InvalidOperationException("no file " + file);
			File.Copy(file, output, true);
			cam.result = Result.Ok;
			cam.Finish();
		});

		public static void Clip(string text) => Clipboard.Text = text;

		public static void Quit()
		{
			Run(() =>
			{
				if (Top != null)
					Move(Top, 1);
				// Quit calls OnTerminate, which Android never calls on a real device.
				App.OnTerminate();
			});
			Shutdown();
		}

		public static string ScreenText() => Run(() =>
		{
			var a = Top;
			if (a == null)
				return "(no activity)";
			var sb = new StringBuilder();
			var label = a.GetType().GetCustomAttribute<ActivityAttribute>()?.Label;
			sb.AppendLine("== " + a.GetType().Name + ": " + (a.Title ?? AppRes.Text(label ?? AppRes.Label)));
			void List(View root, string indent)
			{
				foreach (var v in Walk(root, false).Where(v => v.IdName != null))
				{
					sb.AppendLine(indent + v.IdName + (string.IsNullOrEmpty(v.Shown) ? "" : ": " + v.Shown.Replace("\n", " / ")) + (v == Focused ? " *" : ""));
					if (v is ListView lv)
						for (int i = 0; i < lv.Count; i++)
							sb.AppendLine(indent + "  [" + i + "] " + TextOf(lv.Row(i)).Replace("\n", " / "));
				}
			}
			List(a.content, "");
			var items = a.menu.items.Where(i => i.IsVisible).Select(i => AppRes.Name(i.ItemId) + (i.TitleFormatted == null ? "" : " (" + i.TitleFormatted + ")")).ToList();
			if (items.Count > 0)
				sb.AppendLine("menu: " + string.Join(", ", items));
			foreach (var d in Dialogs)
			{
				sb.AppendLine("dialog: " + d.Shown);
				List(d.content, "  ");
			}
			return sb.ToString().TrimEnd();
		});

		sealed class CameraApp : Activity
		{
			protected override void OnCreate(Bundle savedInstanceState) => Title = "Camera (photo FILE answers)";
		}

		sealed class SystemScreen : Activity
		{
			protected override void OnCreate(Bundle savedInstanceState) => Title = "System screen " + (Intent.Component?.ToString() ?? Intent.Action);
		}
	}
}

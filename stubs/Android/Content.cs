// Stand-in of the device for the app: Android.Content, Android.OS, Android.Net, Android.Util, Bluetooth, media and storage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Stubs;
using Android.Views;

namespace Android.Content
{
	public enum FileCreationMode { Private = 0 }

	[Flags]
	public enum ActivityFlags { NewTask = 0x10000000, ClearTask = 0x8000 }

	public class Context : Java.Lang.Object
	{
		public const string ClipboardService = "clipboard", LayoutInflaterService = "layout_inflater";

		public Context() { }
		protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public virtual Context ApplicationContext => Device.App;
		public Looper MainLooper => Looper.MainLooper;
		public Resources Resources => Resources.Instance;
		public string PackageName => AppRes.Package;
		public PackageManager PackageManager { get; } = new PackageManager();

		public string GetString(int resId) => Resources.GetString(resId);
		public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
		public string GetText(int resId) => Resources.GetText(resId);
		public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPrefs.Get(name);
		public void SendBroadcast(Intent intent) => Device.Broadcast(this, intent);
		public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { lock (Device.Receivers) Device.Receivers.Add((receiver, filter, this)); return null; }
		public void UnregisterReceiver(BroadcastReceiver receiver) { lock (Device.Receivers) Device.Receivers.RemoveAll(r => r.Item1 == receiver); }
		public virtual void StartActivity(Intent intent) => Device.Start(this, intent, -1);
		public void StartActivity(Type type) => StartActivity(new Intent(this, type));

		/// <summary>
		/// Only the clipboard and layout inflater names give a service in this stub. Any other name
		/// gives null, unlike Android, which returns the matching system service.
		/// </summary>
		public Java.Lang.Object GetSystemService(string name) => name switch
		{
			ClipboardService => Device.Clipboard,
			LayoutInflaterService => LayoutInflater.From(this),
			_ => null
		};
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper() { }
		protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}

	public sealed class ComponentName : Java.Lang.Object
	{
		public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
		public ComponentName(Context context, Type cls) : this(context.PackageName, cls.FullName) { Type = cls; }
		internal Type Type;
		public string PackageName { get; }
		public string ClassName { get; }
		public override string ToString() => PackageName + "/" + ClassName;
	}

	public class Intent : Java.Lang.Object, IParcelable
	{
		public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";

		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }

		public string Action { get; set; }
		public ComponentName Component { get; set; }
		public Android.Net.Uri Data { get; set; }
		public ActivityFlags Flags { get; set; }
		public Bundle Extras { get; } = new Bundle();

		public Intent SetAction(string action) { Action = action; return this; }
		public Intent SetComponent(ComponentName component) { Component = component; return this; }
		public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
		public Intent PutExtra(string name, string value) => Put(name, value);
		public Intent PutExtra(string name, IParcelable value) => Put(name, value);
		Intent Put(string name, object value) { Extras.map[name] = value; return this; }

		public string GetStringExtra(string name) => Extras.GetString(name);
		public Java.Lang.Object GetParcelableExtra(string name) => Extras.Get<Java.Lang.Object>(name, null);
	}

	public class IntentFilter : Java.Lang.Object
	{
		internal readonly List<string> actions = new List<string>();
		public IntentFilter(string action) { actions.Add(action); }
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	public class ClipboardManager : Java.Lang.Object
	{
		public string Text { get; set; }
	}

	public interface ISharedPreferences : IJavaObject
	{
		string GetString(string key, string defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor : IJavaObject
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor Remove(string key);
		bool Commit();
		void Apply();
	}

	sealed class SharedPrefs : Java.Lang.Object, ISharedPreferences
	{
		static readonly Dictionary<string, SharedPrefs> open = new Dictionary<string, SharedPrefs>();
		readonly Dictionary<string, string> map;
		readonly string file;

		SharedPrefs(string name)
		{
			file = System.IO.Path.Combine(Device.Dir("shared_prefs").Path, name + ".xml");
			map = File.Exists(file) ? XElement.Load(file).Elements().ToDictionary(e => (string)e.Attribute("name"), e => e.Value) : new Dictionary<string, string>();
		}

		internal static SharedPrefs Get(string name)
		{
			lock (open)
				return open.TryGetValue(name, out var p) ? p : open[name] = new SharedPrefs(name);
		}

		internal static void Reset() { lock (open) open.Clear(); }

		public string GetString(string key, string defValue) { lock (map) return map.TryGetValue(key, out var v) ? v : defValue; }
		public ISharedPreferencesEditor Edit() => new Editor(this);

		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPrefs prefs;
			readonly Dictionary<string, string> changes = new Dictionary<string, string>();
			public Editor(SharedPrefs prefs) { this.prefs = prefs; }
			public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }
			public ISharedPreferencesEditor Remove(string key) => PutString(key, null);
			/// <summary>
			/// Apply writes the file at once here, while Android's Apply updates memory at once and
			/// writes to disk in the background.
			/// </summary>
			public void Apply() => Commit();

			public bool Commit()
			{
				var map = prefs.map;
				lock (map)
				{
					foreach (var c in changes)
						if (c.Value == null)
							map.Remove(c.Key);
						else
							map[c.Key] = c.Value;
					new XElement("map", map.Select(p => new XElement("string", new XAttribute("name", p.Key), p.Value))).Save(prefs.file);
				}
				return true;
			}
		}
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, Sensor = 4 }
	[Flags] public enum PackageInfoFlags { Activities = 1, MetaData = 128, MatchDefaultOnly = 65536 }

	public class ResolveInfo : Java.Lang.Object
	{
		internal ResolveInfo(string name) { Name = name; }
		internal string Name;
	}

	public class PackageManager : Java.Lang.Object
	{
		public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
		{
			var r = Device.Resolve(intent);
			return r == null ? new List<ResolveInfo>() : new List<ResolveInfo> { new ResolveInfo(r.Name) };
		}
	}
}

namespace Android.OS
{
	public interface IParcelable : IJavaObject { }

	public sealed class Bundle : Java.Lang.Object, IParcelable
	{
		internal readonly Dictionary<string, object> map = new Dictionary<string, object>();
		internal T Get<T>(string key, T defaultValue) => map.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
		public void PutString(string key, string value) => map[key] = value;
		public string GetString(string key) => Get<string>(key, null);
	}

	public sealed class Looper : Java.Lang.Object
	{
		public static Looper MainLooper { get; } = new Looper();
	}

	public class Handler : Java.Lang.Object
	{
		public Handler() { }
		/// <summary>
		/// The looper is ignored: every Handler here posts to the one simulated UI queue, while
		/// Android posts to the given looper's thread.
		/// </summary>
		public Handler(Looper looper) { }
		public bool Post(Action action) { Device.Post(action); return true; }
		public bool PostDelayed(Action action, long delayMillis) { Device.Post(action, delayMillis); return true; }
	}

	public enum BuildVersionCodes { P = 28 }

	public static class Build
	{
		public static class VERSION
		{
			/// <summary>
			/// Always API level 28 in this stub, whatever the host, while Android reports the
			/// device's level.
			/// </summary>
			public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
		}
	}

	public static class Environment
	{
		public static Java.IO.File ExternalStorageDirectory => Device.Dir("sdcard");
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object, Android.OS.IParcelable
	{
		readonly string text;
		internal string File;
		Uri(string text, string file) { this.text = text; File = file; }
		public static Uri Parse(string uriString) => new Uri(uriString, uriString.StartsWith("file://") ? uriString.Substring(7) : null);
		public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath, file.AbsolutePath);
		internal static Uri Content(string authority, string file) => new Uri("content://" + authority + "/root" + file, file);
		public override string ToString() => text;
	}
}

namespace Android.Util
{
	public class DisplayMetrics : Java.Lang.Object
	{
		/// <summary>
		/// These are fixed screen values in this stub, while on Android they are filled from the
		/// actual display.
		/// </summary>
		public int WidthPixels = 1080, HeightPixels = 1920;
		public float Density = 3;
	}
}

namespace Android.Bluetooth
{
	public sealed class BluetoothDevice : Java.Lang.Object
	{
		internal BluetoothDevice(string name, string address) { Name = name; Address = address; }
		public string Name { get; }
		public string Address { get; }
	}

	public sealed class BluetoothAdapter : Java.Lang.Object
	{
		public static BluetoothAdapter DefaultAdapter { get; internal set; }
		internal readonly List<BluetoothDevice> bonded = new List<BluetoothDevice>();
		public string Address { get; internal set; }
		public ICollection<BluetoothDevice> BondedDevices => bonded.ToList();
	}
}

namespace Android.Media
{
	public enum Orientation { Undefined = 0, Normal = 1, FlipHorizontal = 2, Rotate180 = 3, FlipVertical = 4, Transpose = 5, Rotate90 = 6, Transverse = 7, Rotate270 = 8 }

	public class MediaPlayer : Java.Lang.Object
	{
		readonly string name;
		MediaPlayer(string name) { this.name = name; }
		public static MediaPlayer Create(Android.Content.Context context, int resid) => new MediaPlayer(AppRes.Name("raw", resid));
		public event EventHandler Completion;
		/// <summary>
		/// Plays nothing: Start logs the sound name and raises Completion at once, while Android
		/// raises it only after playback ends.
		/// </summary>
		public void Start() { Device.Print("sound: " + name); Completion?.Invoke(this, EventArgs.Empty); }
		public void Release() { }
	}

	public class ExifInterface : Java.Lang.Object
	{
		public const string TagOrientation = "Orientation";
		readonly int orientation;
		public ExifInterface(string filename)
		{
			using var codec = SkiaSharp.SKCodec.Create(filename);
			orientation = codec == null ? 0 : (int)codec.EncodedOrigin;
		}
		/// <summary>
		/// Only the orientation tag is read here, from SkiaSharp's encoded origin, and any other
		/// tag gives the default, unlike Android, which reads the file's Exif tags.
		/// </summary>
		public int GetAttributeInt(string tag, int defaultValue) => tag == TagOrientation && orientation > 0 ? orientation : defaultValue;
	}
}

namespace Android.Provider
{
	public static class MediaStore
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE", ExtraOutput = "output";
	}
}

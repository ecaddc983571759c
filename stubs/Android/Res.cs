// Stand-in of the device for the app: resources read from the app's Resources folder, layout inflation, Java.IO.File.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Stubs;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Stubs
{
	static class AppRes
	{
		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
		static readonly Dictionary<(string, int), string> names = new Dictionary<(string, int), string>();
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static readonly Dictionary<string, Type> viewTypes = new Dictionary<string, Type>();
		static string dir;
		static XElement manifest;
		static int next = -1;

		internal static string Package => (string)manifest?.Attribute("package") ?? "app";
		internal static string Label => Attr(manifest?.Element("application"), "label") ?? Package;
		internal static IEnumerable<string> Providers() => manifest?.Descendants("provider").Select(p => Attr(p, "authorities")) ?? new string[0];

		internal static void Load(Assembly app)
		{
			var root = System.IO.Path.GetDirectoryName(app.Location);
			dir = System.IO.Path.Combine(root, "Resources");
			var m = System.IO.Path.Combine(root, "AndroidManifest.xml");
			manifest = System.IO.File.Exists(m) ? XElement.Load(m) : null;
			var r = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null);
			foreach (var kind in r?.GetNestedTypes() ?? new Type[0])
				foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
				{
					var id = (int)f.GetValue(null);
					var k = kind.Name.ToLowerInvariant() switch { "dimension" => "dimen", "attribute" => "attr", var x => x };
					ids[k + "/" + f.Name] = id;
					names[(k, id)] = f.Name;
				}
			var vdir = System.IO.Path.Combine(dir, "values");
			if (Directory.Exists(vdir))
				foreach (var e in Directory.GetFiles(vdir, "*.xml").SelectMany(f => XElement.Load(f).Elements()))
					values[e.Name.LocalName + "/" + (string)e.Attribute("name")] = e.Value;
			foreach (var t in new[] { typeof(View).Assembly, app }.SelectMany(a => a.GetTypes()).Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract))
				viewTypes.TryAdd(t.Name, t);
		}

		internal static string Name(int id) => Name("id", id);
		internal static string Name(string kind, int id) => names.TryGetValue((kind, id), out var n) ? n : null;

		internal static int Id(string kind, string name)
		{
			var key = kind + "/" + name;
			lock (ids)
				if (!ids.TryGetValue(key, out var id))
				{
					ids[key] = id = next--;
					names[(kind, id)] = name;
				}
			return ids[key];
		}

		internal static string Attr(XElement e, string name) => (string)e?.Attribute(android + name) ?? (string)e?.Attribute(name);

		internal static int AttrId(XElement e, string name)
		{
			var v = Attr(e, name);
			return v == null ? 0 : Id("id", v.Substring(v.IndexOf('/') + 1));
		}

		internal static string Value(string kind, string name) => values.TryGetValue(kind + "/" + name, out var v) ? v : throw new Resources.NotFoundException(kind + "/" + name);

		internal static string Value(string kind, int id) => Value(kind, Name(kind, id) ?? throw new Resources.NotFoundException("#0x" + id.ToString("x")));

		internal static string Text(string v)
		{
			if (v == null || !v.StartsWith("@"))
				return v;
			var p = v.Substring(1).Split('/');
			return Value(p[0], p[1]);
		}

		internal static string File(string kind, int id)
		{
			var name = Name(kind, id) ?? throw new Resources.NotFoundException("#0x" + id.ToString("x"));
			return Directory.Exists(dir) ? Directory.GetDirectories(dir, kind + "*").SelectMany(d => Directory.GetFiles(d, name + ".*")).FirstOrDefault() : null;
		}

		internal static XElement Xml(string kind, int id) => XElement.Load(File(kind, id) ?? throw new Resources.NotFoundException(kind + "/" + Name(kind, id)));

		internal static View Inflate(Context context, int layout, ViewGroup root)
		{
			var e = Xml("layout", layout);
			// With no root, a merge layout here builds its children unattached and returns null,
			// whereas Android's LayoutInflater throws an InflateException because merge needs a
			// root and attachToRoot set to true.
			if (e.Name.LocalName == "merge")
			{
				foreach (var c in e.Elements())
					Build(context, c, root);
				return root;
			}
			var v = Build(context, e, root);
			return root ?? v;
		}

		static View Build(Context context, XElement e, ViewGroup parent)
		{
			var tag = e.Name.LocalName;
			if (tag == "requestFocus")
			{
				parent.RequestFocus();
				return null;
			}
			if (tag == "include")
			{
				var l = Attr(e, "layout");
				return Inflate(context, Id("layout", l.Substring(l.IndexOf('/') + 1)), parent);
			}
			// Tags are matched by simple class name only, and an unknown tag becomes a FrameLayout
			// when it has child elements and a plain View otherwise; Android instead throws an
			// InflateException for a class it cannot find.
			if (!viewTypes.TryGetValue(tag.Substring(tag.LastIndexOf('.') + 1), out var type))
				type = e.HasElements ? typeof(FrameLayout) : typeof(View);
			var v = (View)Activator.CreateInstance(type, context);
			v.Id = AttrId(e, "id");
			v.Visibility = Attr(e, "visibility") switch { "invisible" => ViewStates.Invisible, "gone" => ViewStates.Gone, _ => ViewStates.Visible };
			if (Attr(e, "tag") is string t)
				v.Tag = new Java.Lang.String(Text(t));
			v.onClick = Attr(e, "onClick");
			if (v is TextView tv)
			{
				tv.Text = Text(Attr(e, "text"));
				tv.Hint = Text(Attr(e, "hint"));
				tv.password = Attr(e, "inputType")?.Contains("Password") == true;
			}
			if (v is ImageView iv && Attr(e, "src") is string src && src.StartsWith("@drawable/"))
				iv.SetImageResource(Id("drawable", src.Substring(10)));
			parent?.AddView(v);
			if (v is ViewGroup g)
				foreach (var c in e.Elements())
					Build(context, c, g);
			return v;
		}
	}
}

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		internal static readonly Resources Instance = new Resources();
		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

		public string GetString(int id) => AppRes.Value("string", id);
		public string GetText(int id) => GetString(id);

		public string GetString(int id, params Java.Lang.Object[] formatArgs)
		{
			int n = 0;
			// Only %s and %d, with an optional position such as %2$s, are replaced here; Android
			// formats with Java's String.format, which also handles other conversions and %%.
			return Regex.Replace(GetString(id), @"%(?:(\d+)\$)?[sd]", m => formatArgs[m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : n++]?.ToString());
		}

		public Color GetColor(int id) => Color.ParseColor(AppRes.Text(AppRes.Value("color", id)));
		/// <summary>
		/// Only checks that a file exists for the name and does not decode it, unlike Android,
		/// which loads the image into the returned drawable.
		/// </summary>
		public Drawable GetDrawable(int id) => AppRes.File("drawable", id) != null ? new Drawable(AppRes.Name("drawable", id)) : throw new NotFoundException("drawable/" + AppRes.Name("drawable", id));

		public class NotFoundException : Exception
		{
			public NotFoundException(string message) : base(message) { }
		}
	}
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File(string pathname) { Path = pathname; }
		/// <summary>
		/// A null parent throws NullReferenceException here, while java.io.File treats a null
		/// parent as if only the child path was given.
		/// </summary>
		public File(File parent, string child) : this(System.IO.Path.Combine(parent.Path, child)) { }
		public File(string parent, string child) : this(System.IO.Path.Combine(parent, child)) { }
		public string Path { get; }
		public string AbsolutePath => System.IO.Path.GetFullPath(Path);
		public string Name => System.IO.Path.GetFileName(Path);
		public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);
		/// <summary>
		/// Always returns true and lets IO errors throw, whereas java.io.File.mkdirs returns false
		/// when the directory already exists or cannot be made.
		/// </summary>
		public bool Mkdirs() { Directory.CreateDirectory(Path); return true; }
		public override string ToString() => Path;
	}
}

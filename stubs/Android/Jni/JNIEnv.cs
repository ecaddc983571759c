// Stand-in of the device for the app: Android.Runtime's JNI calls, dispatched to the Java-side stand-ins ([JavaClass]).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Java.Interop;

namespace Android.Runtime
{
	public class XAPeerMembers : JniPeerMembers
	{
		public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
	}

	/// <summary>
	/// Only a long constructor exists here; Xamarin.Android's JValue also has constructors for
	/// bool, char, short, int, float, double, IntPtr and IJavaObject.
	/// </summary>
	public struct JValue
	{
		internal readonly long Value;
		public JValue(long value) { Value = value; }
	}

	public static class JNINativeWrapper
	{
		/// <summary>
		/// The delegate is returned unchanged; Xamarin.Android wraps it so that exceptions are
		/// marshaled across the JNI boundary.
		/// </summary>
		public static Delegate CreateDelegate(Delegate dlg) => dlg;
	}

	public static class JNIEnv
	{
		sealed class Method
		{
			public JniType Class;
			public string Member;
		}

		static readonly Dictionary<IntPtr, object> javaObjects = new Dictionary<IntPtr, object>();
		static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();
		static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

		public static IntPtr NewString(string text) => Java.Lang.Object.Register(text);

		public static string GetString(IntPtr handle, JniHandleOwnership transfer)
		{
			var text = ObjectFor(handle)?.ToString();
			if (transfer == JniHandleOwnership.TransferLocalRef)
				DeleteLocalRef(handle);
			return text;
		}

		public static void DeleteLocalRef(IntPtr handle) => Java.Lang.Object.Unregister(handle);

		public static void DeleteGlobalRef(IntPtr handle) => Java.Lang.Object.Unregister(handle);

		public static IntPtr NewGlobalRef(IntPtr handle) => Java.Lang.Object.Register(ObjectFor(handle));

		public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : value.Handle;

		public static IntPtr GetObjectClass(IntPtr handle) => new JniType(ClassName(ObjectFor(handle).GetType()), ObjectFor(handle).GetType()).PeerReference.Handle;

		public static string GetClassNameFromInstance(IntPtr handle) => ClassName(ObjectFor(handle).GetType()).Replace('/', '.');

		public static bool IsInstanceOf(IntPtr handle, IntPtr klass) => ((JniType)ObjectFor(klass)).StandIn.IsInstanceOfType(ObjectFor(handle));

		public static IntPtr GetMethodID(IntPtr klass, string name, string signature) =>
			Java.Lang.Object.Register(new Method { Class = (JniType)ObjectFor(klass), Member = name + "." + signature });

		public static unsafe void CallVoidMethod(IntPtr handle, IntPtr method, JValue* parameters)
		{
			var m = (Method)ObjectFor(method);
			Invoke(ObjectFor(handle), m.Class, m.Member, (long*)parameters);
		}

		internal static object ObjectFor(IntPtr handle)
		{
			lock (javaObjects)
				if (javaObjects.TryGetValue(handle, out var o))
					return o;
			return Java.Lang.Object.PeekObject(handle);
		}

		internal static IntPtr NewJavaObject(object value)
		{
			var h = Java.Lang.Object.NewHandle();
			lock (javaObjects)
				javaObjects[h] = value;
			return h;
		}

		internal static IntPtr ToHandle(object value) => value is IJavaObject peer ? peer.Handle : value == null ? IntPtr.Zero : NewJavaObject(value);

		static string ClassName(Type type)
		{
			for (var t = type; t != null; t = t.BaseType) {
				var name = t.GetCustomAttribute<JavaClassAttribute>(false)?.Name ?? t.GetCustomAttribute<RegisterAttribute>(false)?.Name;
				if (name != null)
					return name.Replace('.', '/');
			}
			return type == typeof(string) ? "java/lang/String" : "java/lang/Object";
		}

		internal static Type FindClass(string name)
		{
			lock (classes) {
				if (!classes.ContainsKey(name))
					Scan(AppDomain.CurrentDomain.GetAssemblies());
				if (!classes.ContainsKey(name))
					Scan(Directory.GetFiles(AppContext.BaseDirectory, "*.dll").Select(Load).Where(a => a != null));
				return classes.TryGetValue(name, out var t) ? t : throw new TypeLoadException("No Java-side stand-in holds the class " + name);
			}
		}

		static Assembly Load(string path)
		{
			try {
				return Assembly.Load(AssemblyName.GetAssemblyName(path));
			} catch (Exception) {
				return null;
			}
		}

		static void Scan(IEnumerable<Assembly> assemblies)
		{
			var self = typeof(JNIEnv).Assembly;
			foreach (var a in assemblies.ToList())
				if (scanned.Add(a) && (a == self || a.GetReferencedAssemblies().Any(r => r.Name == self.GetName().Name)))
					foreach (var t in a.GetTypes())
						if (t.GetCustomAttribute<JavaClassAttribute>(false) is JavaClassAttribute j)
							classes[j.Name] = t;
		}

		internal static FieldInfo Field(object target, string encodedMember)
		{
			var name = encodedMember.Substring(0, encodedMember.IndexOf('.'));
			return (target?.GetType().GetCustomAttribute<JavaClassAttribute>(true) != null ? target.GetType().GetField(name) : null)
				?? throw new MissingFieldException("No Java-side stand-in holds the field " + encodedMember);
		}

		internal static unsafe object Invoke(object target, JniType klass, string encodedMember, long* parameters)
		{
			int dot = encodedMember.IndexOf('.');
			string name = encodedMember.Substring(0, dot), signature = encodedMember.Substring(dot + 1);
			var types = ParameterCount(signature);
			var type = target == null || name == "<init>" ? klass.StandIn : target.GetType();
			var flags = BindingFlags.Public | BindingFlags.NonPublic | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			MethodBase method = type.GetCustomAttribute<JavaClassAttribute>(true) == null ? null
				: name == "<init>" ? type.GetConstructors(flags).FirstOrDefault(c => c.GetParameters().Length == types)
				: type.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == types);
			if (method == null)
				throw new MissingMethodException("No Java-side stand-in holds " + klass.Name + "." + encodedMember);
			var ps = method.GetParameters();
			var args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
				args[i] = Argument(ps[i].ParameterType, parameters[i]);
			return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		static object Argument(Type type, long value) =>
			type == typeof(bool) ? value != 0
			: type == typeof(char) ? (char)value
			: type == typeof(int) ? (int)value
			: type == typeof(long) ? value
			: type == typeof(string) ? GetString((IntPtr)value, JniHandleOwnership.DoNotTransfer)
			: ObjectFor((IntPtr)value);

		static int ParameterCount(string signature)
		{
			int n = 0;
			for (int i = 1; signature[i] != ')'; i++, n++) {
				while (signature[i] == '[')
					i++;
				if (signature[i] == 'L')
					i = signature.IndexOf(';', i);
			}
			return n;
		}
	}
}

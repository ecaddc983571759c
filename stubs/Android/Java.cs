// Stand-in of the device for the app: Java.Lang, Java.Interop and Android.Runtime basics, and the handle table.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2, DoNotRegister = 16 }

	public interface IJavaObject : IDisposable { IntPtr Handle { get; } }

	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
		public string Name { get; }
		public string Signature { get; set; }
		public string Connector { get; set; }
		public bool DoNotGenerateAcw { get; set; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers;
	}
}

namespace Java.Interop
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ExportAttribute : Attribute
	{
		public ExportAttribute(string name) { Name = name; }
		public string Name { get; }
	}
}

namespace Java.Lang
{
	public partial class Object : IJavaObject
	{
		static readonly Dictionary<IntPtr, object> table = new Dictionary<IntPtr, object>();
		static long last;
		IntPtr handle;

		/// <summary>
		/// Handles here are numbers from a shared counter mapped to weak references in the table,
		/// not JNI references; on every 4096th handle, entries whose targets have been collected
		/// are removed.
		/// </summary>
		public Object() { SetHandle(NewHandle(), JniHandleOwnership.DoNotTransfer); }

		public Object(IntPtr handle, JniHandleOwnership transfer) { SetHandle(handle, transfer); }

		public IntPtr Handle => handle;

		protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
		{
			if (value == IntPtr.Zero)
				return;
			lock (table)
				table[value] = new WeakReference<Object>(this);
			handle = value;
		}

		public static IntPtr NewHandle()
		{
			lock (table)
			{
				if (++last % 4096 == 0)
					foreach (var dead in table.Where(p => p.Value is WeakReference<Object> w && !w.TryGetTarget(out _)).ToList())
						table.Remove(dead.Key);
				return new IntPtr(last);
			}
		}

		public static IntPtr Register(object value)
		{
			if (value == null)
				return IntPtr.Zero;
			var h = NewHandle();
			lock (table)
				table[h] = value;
			return h;
		}

		public static object PeekObject(IntPtr handle)
		{
			lock (table)
				return !table.TryGetValue(handle, out var o) ? null : o is WeakReference<Object> w ? (w.TryGetTarget(out var t) ? t : null) : o;
		}

		public static void Unregister(IntPtr handle)
		{
			lock (table)
				table.Remove(handle);
		}

		/// <summary>
		/// The transfer argument is ignored and an unknown handle gives null, whereas
		/// Xamarin.Android frees the reference for the Transfer values and makes a new managed
		/// wrapper for a Java object it has not seen.
		/// </summary>
		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			var o = PeekObject(handle);
			return (T)(o is string s ? new String(s) : o);
		}

		public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => GetObject<T>(handle, transfer);

		public static Object Wrap(object value) => value == null ? null : value as Object ?? (value is string s ? new String(s) : new Boxed(value));

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			Unregister(handle);
			handle = IntPtr.Zero;
		}

		public static implicit operator Object(string value) => value == null ? null : new String(value);
		public static explicit operator string(Object value) => value?.ToString();
	}

	sealed class Boxed : Object
	{
		readonly object value;
		public Boxed(object value) { this.value = value; }
		public override string ToString() => value.ToString();
	}

	public sealed class String : Object, ICharSequence
	{
		readonly string value;
		public String(string value) { this.value = value; }
		public override string ToString() => value;
		public char CharAt(int index) => value[index];
	}

	public interface ICharSequence : IJavaObject
	{
		char CharAt(int index);
	}

	/// <summary>
	/// Unlike Xamarin.Android's Throwable, this one implements neither IJavaObject nor
	/// IJavaPeerable, so it has no handle and cannot be passed through JNIEnv.
	/// </summary>
	public class Throwable : System.Exception
	{
		public Throwable(string message) : base(message) { }
	}

	public class Exception : Throwable
	{
		public Exception(string message) : base(message) { }
	}

	public class IllegalStateException : Exception
	{
		public IllegalStateException(string message) : base(message) { }
	}

	public class IllegalArgumentException : Exception
	{
		public IllegalArgumentException(string message) : base(message) { }
	}
}

// Stand-in of the device for the app: Java.Interop's peer members, references and argument values.
using System;
using System.Runtime.CompilerServices;

namespace Java.Interop
{
	/// <summary>
	/// Empty here, whereas Java.Interop's IJavaPeerable declares members such as PeerReference,
	/// JniPeerMembers and Dispose.
	/// </summary>
	public interface IJavaPeerable { }

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
	public sealed class JavaClassAttribute : Attribute
	{
		public JavaClassAttribute(string name) { Name = name; }
		public string Name { get; }
	}

	public struct JniObjectReference
	{
		public JniObjectReference(IntPtr handle) { Handle = handle; }
		public IntPtr Handle { get; }
	}

	/// <summary>
	/// Only IntPtr, int, long, bool and char constructors exist here; Java.Interop's
	/// JniArgumentValue also takes float, double, short, sbyte and JniObjectReference values.
	/// </summary>
	public struct JniArgumentValue
	{
		internal readonly long Value;
		public JniArgumentValue(IntPtr value) { Value = (long)value; }
		public JniArgumentValue(int value) { Value = value; }
		public JniArgumentValue(long value) { Value = value; }
		public JniArgumentValue(bool value) { Value = value ? 1 : 0; }
		public JniArgumentValue(char value) { Value = value; }
	}

	public sealed class JniType
	{
		Type standIn;
		IntPtr handle;

		internal JniType(string name, Type standIn = null) { Name = name; this.standIn = standIn; }

		public string Name { get; }

		internal Type StandIn => standIn ??= Android.Runtime.JNIEnv.FindClass(Name);

		public JniObjectReference PeerReference
		{
			get
			{
				lock (this)
					if (handle == IntPtr.Zero)
						handle = Java.Lang.Object.Register(this);
				return new JniObjectReference(handle);
			}
		}
	}

	public class JniPeerMembers
	{
		readonly Lazy<JniType> type;

		public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
		{
			type = new Lazy<JniType>(() => new JniType(jniPeerTypeName));
			ManagedPeerType = managedPeerType;
			InstanceMethods = new JniInstanceMethods(this);
			StaticMethods = new JniStaticMethods(this);
			InstanceFields = new JniInstanceFields();
		}

		public JniType JniPeerType => type.Value;
		public Type ManagedPeerType { get; }
		public JniInstanceMethods InstanceMethods { get; }
		public JniStaticMethods StaticMethods { get; }
		public JniInstanceFields InstanceFields { get; }

		static object Self(IJavaPeerable self) => Android.Runtime.JNIEnv.ObjectFor(((Android.Runtime.IJavaObject)self).Handle);

		public sealed unsafe class JniInstanceMethods
		{
			readonly JniPeerMembers members;
			internal JniInstanceMethods(JniPeerMembers members) { this.members = members; }

			public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters) =>
				new JniObjectReference(Android.Runtime.JNIEnv.NewJavaObject(RuntimeHelpers.GetUninitializedObject(members.JniPeerType.StandIn)));

			public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters) =>
				Android.Runtime.JNIEnv.Invoke(Self(self), members.JniPeerType, "<init>." + constructorSignature, (long*)parameters);

			public void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) =>
				Android.Runtime.JNIEnv.Invoke(Self(self), members.JniPeerType, encodedMember, (long*)parameters);

			public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) =>
				new JniObjectReference(Android.Runtime.JNIEnv.ToHandle(Android.Runtime.JNIEnv.Invoke(Self(self), members.JniPeerType, encodedMember, (long*)parameters)));
		}

		public sealed unsafe class JniStaticMethods
		{
			readonly JniPeerMembers members;
			internal JniStaticMethods(JniPeerMembers members) { this.members = members; }

			public void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) =>
				Android.Runtime.JNIEnv.Invoke(null, members.JniPeerType, encodedMember, (long*)parameters);

			public bool InvokeBooleanMethod(string encodedMember, JniArgumentValue* parameters) =>
				(bool)Android.Runtime.JNIEnv.Invoke(null, members.JniPeerType, encodedMember, (long*)parameters);

			public int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters) =>
				(int)Android.Runtime.JNIEnv.Invoke(null, members.JniPeerType, encodedMember, (long*)parameters);
		}

		public sealed class JniInstanceFields
		{
			public int GetInt32Value(string encodedMember, IJavaPeerable self) => (int)Android.Runtime.JNIEnv.Field(Self(self), encodedMember).GetValue(Self(self));

			public void SetValue(string encodedMember, IJavaPeerable self, int value) => Android.Runtime.JNIEnv.Field(Self(self), encodedMember).SetValue(Self(self), value);
		}
	}

	public static class TypeManager
	{
		static readonly System.Collections.Generic.Dictionary<string, Converter<string, Type>> packages = new System.Collections.Generic.Dictionary<string, Converter<string, Type>>();

		public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
		{
			lock (TypeManager.packages)
				for (int i = 0; i < packages.Length; i++)
					TypeManager.packages[packages[i]] = lookups[i];
		}

		public static string LookupTypeMapping(string[] mappings, string javaType)
		{
			int i = Array.BinarySearch(mappings, javaType + ":", StringComparer.Ordinal);
			if (i < 0)
				i = ~i;
			return i < mappings.Length && mappings[i].StartsWith(javaType + ":", StringComparison.Ordinal) ? mappings[i].Substring(javaType.Length + 1) : null;
		}
	}
}

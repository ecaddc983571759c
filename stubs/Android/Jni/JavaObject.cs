// Stand-in of the device for the app: the peer members of Java.Lang.Object, Java.Lang.Thread and Java.Util.Vector.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
	public partial class Object : IJavaPeerable
	{
		static readonly JniPeerMembers members = new XAPeerMembers("java/lang/Object", typeof(Object));

		public virtual JniPeerMembers JniPeerMembers => members;

		protected virtual IntPtr ThresholdClass => members.JniPeerType.PeerReference.Handle;

		protected virtual Type ThresholdType => members.ManagedPeerType;
	}

	[Register("java/lang/Thread", DoNotGenerateAcw = true)]
	public class Thread : Object
	{
		/// <summary>
		/// Only this handle constructor exists here; Android's Thread also has public constructors.
		/// </summary>
		protected Thread(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}
}

namespace Java.Util
{
	[Register("java/util/Vector", DoNotGenerateAcw = true)]
	public class Vector : Java.Lang.Object
	{
		public Vector(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}
}

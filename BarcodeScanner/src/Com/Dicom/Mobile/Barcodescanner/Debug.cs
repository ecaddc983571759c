/*
 * Wraps the Java class com/dicom/mobile/barcodescanner/Debug. It defines three level constants, 1
 * for trace, 2 for warning and 3 for error. A static MSG call forwards a level and a text to Java
 * through the shared _members table. The class is sealed, and its handle-wrapping constructor is
 * internal, so only this assembly can wrap existing Java references.
 */
using System;
using Java.Interop;
using Android.Runtime;

namespace Com.Dicom.Mobile.Barcodescanner {
	[global::Android.Runtime.RegisterAttribute ("com/dicom/mobile/barcodescanner/Debug", DoNotGenerateAcw=true)]
	public sealed class Debug : global::Java.Lang.Object {

		[global::Android.Runtime.RegisterAttribute ("kLevelError")]
		public const int KLevelError = (int) 3;

		[global::Android.Runtime.RegisterAttribute ("kLevelTrace")]
		public const int KLevelTrace = (int) 1;

		[global::Android.Runtime.RegisterAttribute ("kLevelWarning")]
		public const int KLevelWarning = (int) 2;

		internal static new IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }

		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }

		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }

		}

		internal Debug (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public unsafe Debug () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;


			JniObjectReference result = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
			SetHandle (result.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dicom/mobile/barcodescanner/Debug", typeof (Debug));

		[global::Android.Runtime.RegisterAttribute ("MSG", "(ILjava/lang/String;)V", "")]
		public static unsafe void MSG (int p0, string p1)
		{
			// The C# string becomes a JNI local reference that has to be released after the call.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (native_p1);
				// The int level is passed as is, so any value, not only the three constants,
				// reaches Java.
				_members.StaticMethods.InvokeVoidMethod ("MSG.(ILjava/lang/String;)V", __args);
			} finally {
				// Runs in finally, so the local reference is freed even when the Java call throws.
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}
	}
}

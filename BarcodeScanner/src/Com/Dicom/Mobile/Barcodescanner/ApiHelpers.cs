/*
 * Exposes three static methods of the Java class com/dicom/mobile/barcodescanner/ApiHelpers to C#.
 * Each wrapper packs its single argument into a stack-allocated JNI argument array and calls
 * through the shared static _members table, using the Java method name plus its JNI signature as
 * the key. The class handle and the threshold members are also read from _members. The internal
 * ApiHelpersInvoker subclass maps to the same Java class and is built only from an existing
 * handle, giving the abstract type a concrete form that can wrap a Java object.
 */
using System;
using Java.Interop;
using Android.Runtime;

namespace Com.Dicom.Mobile.Barcodescanner {
	[global::Android.Runtime.RegisterAttribute ("com/dicom/mobile/barcodescanner/ApiHelpers", DoNotGenerateAcw=true)]
	public abstract class ApiHelpers : global::Java.Lang.Object {

		internal static new IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }

		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the Java.Lang.Object base which Java class and
		/// managed type this peer stands for.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }

		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }

		}

		/// <summary>
		/// Wraps an existing Java reference; transfer says whether this object takes over ownership
		/// of that handle.
		/// </summary>
		protected ApiHelpers (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public unsafe ApiHelpers () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle already set means this peer is bound to a Java object, and returning here
			// avoids creating a second one.
			if (Handle != IntPtr.Zero)
				return;


			// Passing GetType lets a managed subclass be created through its own Java class. The
			// local reference is then handed to SetHandle before FinishCreateInstance runs the
			// Java "()V" constructor.
			JniObjectReference result = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
			SetHandle (result.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Created once per type, and every member lookup in this class goes through it by
		/// "name.signature" strings.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dicom/mobile/barcodescanner/ApiHelpers", typeof (ApiHelpers));


		[global::Android.Runtime.RegisterAttribute ("IsSuccessfullResult", "(J)Z", "")]
		public static unsafe bool IsSuccessfullResult (long p0)
		{
			// One slot matches the single parameter in the signature; the stack array lives only
			// for this call.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			return _members.StaticMethods.InvokeBooleanMethod ("IsSuccessfullResult.(J)Z", __args);
		}


		/// <summary>
		/// The int is passed through unchanged and the Java result is returned as is, with no range
		/// check on the C# side.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("getSoftScanSpinnerPositionFromStatus", "(I)I", "")]
		public static unsafe int GetSoftScanSpinnerPositionFromStatus (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			return _members.StaticMethods.InvokeInt32Method ("getSoftScanSpinnerPositionFromStatus.(I)I", __args);
		}


		[global::Android.Runtime.RegisterAttribute ("getSoftScanStatusFromSpinnerPosition", "(I)I", "")]
		public static unsafe int GetSoftScanStatusFromSpinnerPosition (int p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			return _members.StaticMethods.InvokeInt32Method ("getSoftScanStatusFromSpinnerPosition.(I)I", __args);
		}

	}

	[global::Android.Runtime.RegisterAttribute ("com/dicom/mobile/barcodescanner/ApiHelpers", DoNotGenerateAcw=true)]
	internal class ApiHelpersInvoker : ApiHelpers {

		public ApiHelpersInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// A separate table keyed to the invoker type, so ManagedPeerType reports ApiHelpersInvoker
		/// rather than the abstract base.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dicom/mobile/barcodescanner/ApiHelpers", typeof (ApiHelpersInvoker));
	}
}

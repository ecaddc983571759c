/*
 * Mirrors the Java class com/dicom/mobile/barcodescanner/Constants in C#. It holds three constant
 * values and the usual peer plumbing: a static _members table for the class handle and type, a
 * constructor that wraps an existing handle, and a parameterless constructor that creates a new
 * Java object. ConstantsInvoker is a concrete subclass with its own _members table, used when the
 * abstract type must wrap a Java object.
 */
using System;
using Java.Interop;
using Android.Runtime;

namespace Com.Dicom.Mobile.Barcodescanner {
	[global::Android.Runtime.RegisterAttribute ("com/dicom/mobile/barcodescanner/Constants", DoNotGenerateAcw=true)]
	public abstract class Constants : global::Java.Lang.Object {

		/// <summary>
		/// These are C# compile-time constants, so callers compile the values in and never read
		/// them from Java at run time; the attribute only records the Java field name.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("NoError")]
		public const long NoError = (long) 0;

		/// <summary>
		/// Typed as char, so comparing these with int status values relies on the implicit
		/// char-to-int conversion.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("SoftScanNotSupported")]
		public const char SoftScanNotSupported = (char) 2;

		[global::Android.Runtime.RegisterAttribute ("TriggerStart")]
		public const char TriggerStart = (char) 1;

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

		protected Constants (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public unsafe Constants () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;


			// Creation takes three steps in this order: start the instance, take over the returned
			// local reference, then run the Java constructor.
			JniObjectReference result = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
			SetHandle (result.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dicom/mobile/barcodescanner/Constants", typeof (Constants));
	}

	[global::Android.Runtime.RegisterAttribute ("com/dicom/mobile/barcodescanner/Constants", DoNotGenerateAcw=true)]
	internal class ConstantsInvoker : Constants {

		public ConstantsInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dicom/mobile/barcodescanner/Constants", typeof (ConstantsInvoker));
	}
}

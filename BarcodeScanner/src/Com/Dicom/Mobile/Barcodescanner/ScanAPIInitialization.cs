/*
 * Wraps a Java thread class and its nested callback interface so that managed code can hold and
 * call them through JNI. The outer class adds no callable members of its own. Its static _members,
 * built from the Java class name, supplies the class handle and the managed type that the peer
 * properties return. ICallback declares completed(long). ICallbackInvoker wraps a Java object that
 * implements ICallback and forwards Completed to it through a cached method ID. In the other
 * direction, n_Completed_J receives calls from Java and dispatches them to a managed ICallback
 * implementation.
 */
using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Dicom.Mobile.Barcodescanner
{
    [global::Android.Runtime.Register("com/dicom/mobile/barcodescanner/ScanAPIInitialization", DoNotGenerateAcw = true)]
    public class ScanAPIInitialization : global::Java.Lang.Thread
    {

        /// <summary>
        /// Resolved from the JNI class name and shared by class_ref and the three peer overrides
        /// below, so the Java class is looked up through one object.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/dicom/mobile/barcodescanner/ScanAPIInitialization", typeof(ScanAPIInitialization));

        internal static IntPtr class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType report this binding's Java class and managed type to
        /// the Java.Lang.Object base.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java reference; transfer tells the base whether this wrapper takes
        /// over, copies or leaves the handle.
        /// </summary>
        protected ScanAPIInitialization(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// The third argument names the invoker type to use when a Java object implementing this
        /// interface has to appear in managed code.
        /// </summary>
        [global::Android.Runtime.Register("com/dicom/mobile/barcodescanner/ScanAPIInitialization$ICallback", "", "Com.Dicom.Mobile.Barcodescanner.ScanAPIInitialization/ICallbackInvoker")]
        public interface ICallback : IJavaObject, IDisposable, Java.Interop.IJavaPeerable
        {

            /// <summary>
            /// "(J)V" is the JNI signature: one Java long argument and a void return; the handler
            /// name points at GetCompleted_JHandler in the invoker.
            /// </summary>
            [global::Android.Runtime.Register("completed", "(J)V", "GetCompleted_JHandler:Com.Dicom.Mobile.Barcodescanner.ScanAPIInitialization/ICallbackInvoker, BarcodeScanner")]
            void Completed(long p0);
        }

        [global::Android.Runtime.Register("com/dicom/mobile/barcodescanner/ScanAPIInitialization$ICallback", DoNotGenerateAcw = true)]
        internal class ICallbackInvoker : global::Java.Lang.Object, ICallback
        {

            /// <summary>
            /// Describes the interface class itself and backs java_class_ref, which Validate tests
            /// against. The instance field class_ref instead holds the wrapped object's concrete
            /// class.
            /// </summary>
            static readonly JniPeerMembers _members = new XAPeerMembers("com/dicom/mobile/barcodescanner/ScanAPIInitialization$ICallback", typeof(ICallbackInvoker));

            static IntPtr java_class_ref
            {
                get { return _members.JniPeerType.PeerReference.Handle; }
            }

            public override global::Java.Interop.JniPeerMembers JniPeerMembers
            {
                get { return _members; }
            }

            /// <summary>
            /// Returns the instance field class_ref, which hides the outer static class_ref inside
            /// this class, so the threshold is the object's own runtime class rather than the
            /// interface.
            /// </summary>
            protected override IntPtr ThresholdClass
            {
                get { return class_ref; }
            }

            protected override global::System.Type ThresholdType
            {
                get { return _members.ManagedPeerType; }
            }
            /// <summary>
            /// A global reference set once in the constructor and released in Dispose; Completed
            /// looks up its method ID against it.
            /// </summary>
            IntPtr class_ref;

            public static ICallback GetObject(IntPtr handle, JniHandleOwnership transfer)
            {
                return global::Java.Lang.Object.GetObject<ICallback>(handle, transfer);
            }

            /// <summary>
            /// Runs before the base constructor. It throws InvalidCastException, naming the
            /// object's actual Java class, when the handle does not implement the interface.
            /// </summary>
            static IntPtr Validate(IntPtr handle)
            {
                if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                    throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
                            JNIEnv.GetClassNameFromInstance(handle), "com.dicom.mobile.barcodescanner.ScanAPIInitialization.ICallback"));
                return handle;
            }

            /// <summary>
            /// Zeroing after the delete makes a second Dispose skip DeleteGlobalRef, so the global
            /// reference is freed at most once.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (this.class_ref != IntPtr.Zero)
                    JNIEnv.DeleteGlobalRef(this.class_ref);
                this.class_ref = IntPtr.Zero;
                base.Dispose(disposing);
            }

            public ICallbackInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
            {
                // GetObjectClass returns a local reference that is only valid during the current
                // JNI call. It is promoted to a global reference so it outlives the constructor,
                // and the local one is then freed.
                IntPtr local_ref = JNIEnv.GetObjectClass(Handle);
                this.class_ref = JNIEnv.NewGlobalRef(local_ref);
                JNIEnv.DeleteLocalRef(local_ref);
            }

            static Delegate cb_completed_J;
#pragma warning disable 0169
            /// <summary>
            /// The native delegate is built on first request and cached in the static field, so
            /// later registrations reuse the same instance.
            /// </summary>
            static Delegate GetCompleted_JHandler()
            {
                if (cb_completed_J == null)
                    cb_completed_J = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, long>)n_Completed_J);
                return cb_completed_J;
            }

            /// <summary>
            /// Entry point from Java: looks up the managed peer of the calling object without
            /// taking ownership of its reference, then calls its managed Completed.
            /// </summary>
            static void n_Completed_J(IntPtr jnienv, IntPtr native__this, long p0)
            {
                global::Com.Dicom.Mobile.Barcodescanner.ScanAPIInitialization.ICallback __this = global::Java.Lang.Object.GetObject<global::Com.Dicom.Mobile.Barcodescanner.ScanAPIInitialization.ICallback>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                __this.Completed(p0);
            }
#pragma warning restore 0169

            /// <summary>
            /// Cached per instance; zero means it has not yet been looked up against class_ref.
            /// </summary>
            IntPtr id_completed_J;
            public unsafe void Completed(long p0)
            {
                if (id_completed_J == IntPtr.Zero)
                    id_completed_J = JNIEnv.GetMethodID(class_ref, "completed", "(J)V");
                // One stack-allocated slot carries the long; this avoids a heap allocation on each
                // call.
                JValue* __args = stackalloc JValue[1];
                __args[0] = new JValue(p0);
                JNIEnv.CallVoidMethod(((global::Java.Lang.Object)this).Handle, id_completed_J, __args);
            }

        }
    }
}

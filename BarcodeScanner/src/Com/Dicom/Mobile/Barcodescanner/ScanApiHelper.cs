/*
 * Binds a Java helper class that manages scanner devices, calling its Java instance methods and
 * one int field through JNI via the shared static _members. Each Java method has two sides. A
 * public virtual wrapper invokes the Java method virtually by a "name.signature" key. A static n_
 * handler, with a lazily cached delegate named in the Register attribute, lets Java calls reach
 * overrides in managed subclasses. Arguments are packed into stack-allocated JNI argument slots.
 * DeviceInfo objects cross as raw handles, and strings are converted to and from Java strings. The
 * public constructor creates a new Java instance for the runtime type, unless a handle is already
 * attached.
 */
using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Dicom.Mobile.Barcodescanner
{
    [global::Android.Runtime.Register("com/dicom/mobile/barcodescanner/ScanApiHelper", DoNotGenerateAcw = true)]
    public class ScanApiHelper : global::Java.Lang.Object
    {
        /// <summary>
        /// Each cb_ field caches the delegate that its Get...Handler method creates on first use;
        /// the same pattern repeats for every bound method below.
        /// </summary>
        static Delegate cb_getDevicesList;
#pragma warning disable 0169
        static Delegate GetGetDevicesListHandler()
        {
            if (cb_getDevicesList == null)
                cb_getDevicesList = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetDevicesList);
            return cb_getDevicesList;
        }

        /// <summary>
        /// Java calls this when getDevicesList is dispatched to a managed peer. It reads the
        /// managed DevicesList and returns it as a local JNI handle, which is the form a JNI return
        /// value must take.
        /// </summary>
        static IntPtr n_GetDevicesList(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle(Java.Lang.Object.GetObject<global::Com.Dicom.Mobile.Barcodescanner.ScanApiHelper>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).DevicesList);
        }
#pragma warning restore 0169

        /// <summary>
        /// MaxRetries reads and writes the Java int field directly on every access; the key
        /// "MAX_RETRIES.I" pairs the field name with the JNI type code for int.
        /// </summary>
        [global::Android.Runtime.Register("MAX_RETRIES")]
        public int MaxRetries
        {
            get { return _members.InstanceFields.GetInt32Value("MAX_RETRIES.I", this); }
            set { _members.InstanceFields.SetValue("MAX_RETRIES.I", this, value); }
        }

        /// <summary>
        /// DevicesList invokes getDevicesList virtually, so a Java-side override also runs. The
        /// returned local reference is handed to GetObject with TransferLocalRef, so the new Vector
        /// wrapper owns it and the caller must not free it.
        /// </summary>
        public virtual unsafe global::Java.Util.Vector DevicesList
        {
            [global::Android.Runtime.Register("getDevicesList", "()Ljava/util/Vector;", "GetGetDevicesListHandler")]
            get { return global::Java.Lang.Object.GetObject<global::Java.Util.Vector>(_members.InstanceMethods.InvokeVirtualObjectMethod("getDevicesList.()Ljava/util/Vector;", this, null).Handle, JniHandleOwnership.TransferLocalRef); }
        }

        static Delegate cb_close;
#pragma warning disable 0169
        static Delegate GetCloseHandler()
        {
            if (cb_close == null)
                cb_close = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr>)n_Close);
            return cb_close;
        }

        /// <summary>
        /// Recovers the managed peer from the Java this reference, without taking ownership, and
        /// calls its Close.
        /// </summary>
        static void n_Close(IntPtr jnienv, IntPtr native__this)
        {
            Java.Lang.Object.GetObject<global::Com.Dicom.Mobile.Barcodescanner.ScanApiHelper>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).Close();
        }
#pragma warning restore 0169

        [global::Android.Runtime.Register("close", "()V", "GetCloseHandler")]
        public virtual unsafe void Close()
        {
            // Close takes no arguments, so null is passed in place of an argument array.
            _members.InstanceMethods.InvokeVirtualVoidMethod("close.()V", this, null);
        }

        static Delegate cb_open;
#pragma warning disable 0169
        static Delegate GetOpenHandler()
        {
            if (cb_open == null)
                cb_open = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr>)n_Open);
            return cb_open;
        }

        /// <summary>
        /// Recovers the managed peer from the Java this reference, without taking ownership, and
        /// calls its Open.
        /// </summary>
        static void n_Open(IntPtr jnienv, IntPtr native__this)
        {
            Java.Lang.Object.GetObject<global::Com.Dicom.Mobile.Barcodescanner.ScanApiHelper>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).Open();
        }
#pragma warning restore 0169

        [global::Android.Runtime.Register("open", "()V", "GetOpenHandler")]
        public virtual unsafe void Open()
        {
            // Open, like Close, passes no arguments and only forwards to the Java method.
            _members.InstanceMethods.InvokeVirtualVoidMethod("open.()V", this, null);
        }

        static Delegate cb_postSetScanAPITraces_Z;
#pragma warning disable 0169
        static Delegate GetPostSetScanAPITraces_ZHandler()
        {
            if (cb_postSetScanAPITraces_Z == null)
                cb_postSetScanAPITraces_Z = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, bool>)n_PostSetScanAPITraces_Z);
            return cb_postSetScanAPITraces_Z;
        }

        /// <summary>
        /// JNI delivers the Java boolean already converted to a managed bool.
        /// </summary>
        static void n_PostSetScanAPITraces_Z(IntPtr jnienv, IntPtr native__this, bool p0)
        {
            Java.Lang.Object.GetObject<global::Com.Dicom.Mobile.Barcodescanner.ScanApiHelper>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).PostSetScanAPITraces(p0);
        }
#pragma warning restore 0169

        [global::Android.Runtime.Register("postSetScanAPITraces", "(Z)V", "GetPostSetScanAPITraces_ZHandler")]
        public virtual unsafe void PostSetScanAPITraces(bool p0)
        {
            // The flag is packed into one stack slot to match the "(Z)V" signature, where Z is
            // boolean.
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("postSetScanAPITraces.(Z)V", this, __args);
        }

        static Delegate cb_removeCommands_Lcom_dicom_mobile_barcodescanner_DeviceInfo_;
#pragma warning disable 0169
        static Delegate GetRemoveCommands_Lcom_dicom_mobile_barcodescanner_DeviceInfo_Handler()
        {
            if (cb_removeCommands_Lcom_dicom_mobile_barcodescanner_DeviceInfo_ == null)
                cb_removeCommands_Lcom_dicom_mobile_barcodescanner_DeviceInfo_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_RemoveCommands_Lcom_dicom_mobile_barcodescanner_DeviceInfo_);
            return cb_removeCommands_Lcom_dicom_mobile_barcodescanner_DeviceInfo_;
        }

        /// <summary>
        /// Both the helper and the DeviceInfo are wrapped with DoNotTransfer because Java keeps
        /// ownership of those references for the duration of the call.
        /// </summary>
        static void n_RemoveCommands_Lcom_dicom_mobile_barcodescanner_DeviceInfo_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Dicom.Mobile.Barcodescanner.ScanApiHelper __this = global::Java.Lang.Object.GetObject<global::Com.Dicom.Mobile.Barcodescanner.ScanApiHelper>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Com.Dicom.Mobile.Barcodescanner.DeviceInfo p0 = global::Java.Lang.Object.GetObject<global::Com.Dicom.Mobile.Barcodescanner.DeviceInfo>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.RemoveCommands(p0);
        }
#pragma warning restore 0169

        [global::Android.Runtime.Register("removeCommands", "(Lcom/dicom/mobile/barcodescanner/DeviceInfo;)V", "GetRemoveCommands_Lcom_dicom_mobile_barcodescanner_DeviceInfo_Handler")]
        public virtual unsafe void RemoveCommands(global::Com.Dicom.Mobile.Barcodescanner.DeviceInfo p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // A null DeviceInfo is sent as IntPtr.Zero, so Java receives null and no wrapper
            // handle is touched.
            __args[0] = new JniArgumentValue(p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
            _members.InstanceMethods.InvokeVirtualVoidMethod("removeCommands.(Lcom/dicom/mobile/barcodescanner/DeviceInfo;)V", this, __args);
        }

        static Delegate cb_setNoDeviceText_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetSetNoDeviceText_Ljava_lang_String_Handler()
        {
            if (cb_setNoDeviceText_Ljava_lang_String_ == null)
                cb_setNoDeviceText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetNoDeviceText_Ljava_lang_String_);
            return cb_setNoDeviceText_Ljava_lang_String_;
        }

        /// <summary>
        /// The Java string is copied into a managed string. DoNotTransfer leaves the incoming
        /// reference with Java.
        /// </summary>
        static void n_SetNoDeviceText_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Dicom.Mobile.Barcodescanner.ScanApiHelper __this = global::Java.Lang.Object.GetObject<global::Com.Dicom.Mobile.Barcodescanner.ScanApiHelper>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.SetNoDeviceText(p0);
        }
#pragma warning restore 0169

        [global::Android.Runtime.Register("setNoDeviceText", "(Ljava/lang/String;)V", "GetSetNoDeviceText_Ljava_lang_String_Handler")]
        public virtual unsafe void SetNoDeviceText(string p0)
        {
            // NewString creates a local reference to a Java copy of p0. The finally block deletes
            // it even when the Java call throws, so repeated calls do not pile up local
            // references.
            IntPtr native_p0 = JNIEnv.NewString(p0);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_p0);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setNoDeviceText.(Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_p0);
            }
        }

        static Delegate cb_updateDevice_Lcom_dicom_mobile_barcodescanner_DeviceInfo_;
#pragma warning disable 0169
        static Delegate GetUpdateDevice_Lcom_dicom_mobile_barcodescanner_DeviceInfo_Handler()
        {
            if (cb_updateDevice_Lcom_dicom_mobile_barcodescanner_DeviceInfo_ == null)
                cb_updateDevice_Lcom_dicom_mobile_barcodescanner_DeviceInfo_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_UpdateDevice_Lcom_dicom_mobile_barcodescanner_DeviceInfo_);
            return cb_updateDevice_Lcom_dicom_mobile_barcodescanner_DeviceInfo_;
        }

        /// <summary>
        /// Follows the same pattern as the removeCommands handler: the peer and the DeviceInfo are
        /// borrowed without taking ownership, and the call is then forwarded.
        /// </summary>
        static void n_UpdateDevice_Lcom_dicom_mobile_barcodescanner_DeviceInfo_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Dicom.Mobile.Barcodescanner.ScanApiHelper __this = global::Java.Lang.Object.GetObject<global::Com.Dicom.Mobile.Barcodescanner.ScanApiHelper>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Com.Dicom.Mobile.Barcodescanner.DeviceInfo p0 = global::Java.Lang.Object.GetObject<global::Com.Dicom.Mobile.Barcodescanner.DeviceInfo>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.UpdateDevice(p0);
        }
#pragma warning restore 0169

        [global::Android.Runtime.Register("updateDevice", "(Lcom/dicom/mobile/barcodescanner/DeviceInfo;)V", "GetUpdateDevice_Lcom_dicom_mobile_barcodescanner_DeviceInfo_Handler")]
        public virtual unsafe void UpdateDevice(global::Com.Dicom.Mobile.Barcodescanner.DeviceInfo p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // As in RemoveCommands, null becomes a Java null and any other value passes its
            // existing handle without copying it.
            __args[0] = new JniArgumentValue(p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object)p0).Handle);
            _members.InstanceMethods.InvokeVirtualVoidMethod("updateDevice.(Lcom/dicom/mobile/barcodescanner/DeviceInfo;)V", this, __args);
        }

        /// <summary>
        /// Static initialization completes before any member of the class is used, so every wrapper
        /// above sees this instance even though it is declared after them.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/dicom/mobile/barcodescanner/ScanApiHelper", typeof(ScanApiHelper));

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

        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Used when wrapping an already existing Java object; transfer decides who owns
        /// javaReference.
        /// </summary>
        protected ScanApiHelper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        [global::Android.Runtime.Register(".ctor", "()V", "")]
        public unsafe ScanApiHelper() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            // The runtime type is passed so that a managed subclass gets an instance of its own
            // Java class. SetHandle takes ownership of the returned local reference before
            // FinishCreateInstance runs the Java no-argument constructor.
            var __r = _members.InstanceMethods.StartCreateInstance("()V", ((object)this).GetType(), null);
            SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }
    }
}

/*
 * Exposes a Java scanner-messages class to managed code: string constants mirror its static
 * fields, and each instance method forwards to the Java method of the same name through JNI. All
 * calls go through one shared static `_members` table, keyed by "javaName.signature", which
 * resolves and caches the Java method IDs. For every Java method there is a pair: a lazily built
 * delegate handler, and a static `n_` callback. The pair lets Java call back into a managed
 * subclass that overrides the virtual method. An instance is made either by the `Application`
 * constructor, which creates the Java object, or by the handle constructor, which wraps a Java
 * object that already exists.
 */
using System;
using Android.App;
using Android.Runtime;
using Java.Interop;

namespace Com.Dicom.Mobile.Barcodescanner
{
    /// <summary>
    /// Ties this type to the Java class by its JNI name. DoNotGenerateAcw is set because the Java
    /// class already exists, so no Android callable wrapper is produced for this type itself.
    /// </summary>
    [Register ("com/dicom/mobile/barcodescanner/ScanApiMessagesHandler", DoNotGenerateAcw = true)]
    public class ScanApiMessagesHandler : Java.Lang.Object
    {
        /// <summary>
        /// Each Register name gives the Java static field that the constant beside it mirrors.
        /// Being C# `const`, the value is copied into every assembly that uses it at build time, so
        /// a change on the Java side shows up only after those assemblies are rebuilt.
        /// </summary>
        [Register ("DEFAULT_SCANAPI_CONFIGURATION")]
        public const string DefaultScanapiConfiguration = "Server:ScanAPI-1";

        /// <summary>
        /// The EXTRA_ keys share the package-style prefix used by the action names below, so each
        /// key stays distinct within that namespace.
        /// </summary>
        [Register ("EXTRA_DECODEDDATA")]
        public const string ExtraDecodeddata = "com.dicom.mobile.barcodescanner.DecodedData";

        [Register ("EXTRA_DEVICENAME")]
        public const string ExtraDevicename = "com.dicom.mobile.barcodescanner.DeviceName";

        [Register ("EXTRA_ERROR")]
        public const string ExtraError = "com.dicom.mobile.barcodescanner.Error";

        [Register ("EXTRA_ERROR_MESSAGE")]
        public const string ExtraErrorMessage = "com.dicom.mobile.barcodescanner.ErrorMessage";

        [Register ("EXTRA_EZ_PAIR_DEVICE")]
        public const string ExtraEzPairDevice = "com.dicom.mobile.barcodescanner.EzPairDevice";

        [Register ("EXTRA_EZ_PAIR_HOST_ADDRESS")]
        public const string ExtraEzPairHostAddress = "com.dicom.mobile.barcodescanner.EzPairHostAddress";

        [Register ("EXTRA_ISSOFTSCAN")]
        public const string ExtraIssoftscan = "com.dicom.mobile.barcodescanner.IsSoftScan";

        [Register ("EXTRA_SOFTSCAN_STATUS")]
        public const string ExtraSoftscanStatus = "com.dicom.mobile.barcodescanner.SoftScanStatus";

        [Register ("EXTRA_SOUND_CONFIG_FREQUENCY")]
        public const string ExtraSoundConfigFrequency = "com.dicom.mobile.barcodescanner.SoundConfigFrequency";

        [Register ("EXTRA_SYMBOLOGY_NAME")]
        public const string ExtraSymbologyName = "com.dicom.mobile.barcodescanner.SymbologyName";

        /// <summary>
        /// The GET_/SET_/NOTIFY_ constants are full dotted names, unlike the three sound-frequency
        /// values further down.
        /// </summary>
        [Register ("GET_SOFTSCAN_COMPLETE")]
        public const string GetSoftscanComplete = "com.dicom.mobile.barcodescanner.GetSoftScanComplete";

        [Register ("GET_SOUND_CONFIG")]
        public const string GetSoundConfig = "com.dicom.mobile.barcodescanner.GetSoundConfig";

        [Register ("GET_SOUND_CONFIG_COMPLETE")]
        public const string GetSoundConfigComplete = "com.dicom.mobile.barcodescanner.GetSoundConfigComplete";

        [Register ("NOTIFY_CLOSE_ACTIVITY")]
        public const string NotifyCloseActivity = "com.dicom.mobile.barcodescanner.NotifyCloseActivity";

        [Register ("NOTIFY_DECODED_DATA")]
        public const string NotifyDecodedData = "com.dicom.mobile.barcodescanner.NotifyDecodedData";

        [Register ("NOTIFY_ERROR_MESSAGE")]
        public const string NotifyErrorMessage = "com.dicom.mobile.barcodescanner.NotifyErrorMessage";

        [Register ("NOTIFY_EZ_PAIR_COMPLETED")]
        public const string NotifyEzPairCompleted = "com.dicom.mobile.barcodescanner.NotifyEzPairCompleted";

        [Register ("NOTIFY_SCANNER_ARRIVAL")]
        public const string NotifyScannerArrival = "com.dicom.mobile.barcodescanner.NotifyScannerArrival";

        [Register ("NOTIFY_SCANNER_REMOVAL")]
        public const string NotifyScannerRemoval = "com.dicom.mobile.barcodescanner.NotifyScannerRemoval";

        /// <summary>
        /// The Register name spells SCANPI while the value spells ScanApi; both are kept exactly as
        /// the Java field has them, since the binding matches by the Register name.
        /// </summary>
        [Register ("NOTIFY_SCANPI_INITIALIZED")]
        public const string NotifyScanpiInitialized = "com.dicom.mobile.barcodescanner.NotifyScanApiInitialized";

        [Register ("SET_DATA_CONFIRMATION")]
        public const string SetDataConfirmation = "com.dicom.mobile.barcodescanner.SetDataConfirmation";

        [Register ("SET_OVERLAYVIEW_COMPLETE")]
        public const string SetOverlayviewComplete = "com.dicom.mobile.barcodescanner.SetOverlayViewComplete";

        [Register ("SET_SOFTSCAN_COMPLETE")]
        public const string SetSoftscanComplete = "com.dicom.mobile.barcodescanner.SetSoftScanComplete";

        [Register ("SET_SOUND_CONFIG")]
        public const string SetSoundConfig = "com.dicom.mobile.barcodescanner.SetSoundConfig";

        [Register ("SET_SOUND_CONFIG_COMPLETE")]
        public const string SetSoundConfigComplete = "com.dicom.mobile.barcodescanner.SetSoundConfigComplete";

        [Register ("SET_TRIGGER_COMPLETE")]
        public const string SetTriggerComplete = "com.dicom.mobile.barcodescanner.SetTriggerComplete";

        /// <summary>
        /// These three values are short bare words rather than dotted names, so they compare as
        /// plain strings.
        /// </summary>
        [Register ("SOUND_CONFIG_FREQUENCY_HIGH")]
        public const string SoundConfigFrequencyHigh = "SoundFrequencyHigh";

        [Register ("SOUND_CONFIG_FREQUENCY_LOW")]
        public const string SoundConfigFrequencyLow = "SoundFrequencyLow";

        [Register ("SOUND_CONFIG_FREQUENCY_MEDIUM")]
        public const string SoundConfigFrequencyMedium = "SoundFrequencyMedium";

        [Register ("START_EZ_PAIR")]
        public const string StartEzPair = "com.dicom.mobile.barcodescanner.StartEzPair";

        [Register ("STOP_EZ_PAIR")]
        public const string StopEzPair = "com.dicom.mobile.barcodescanner.StopEzPair";

        /// <summary>
        /// Protected, so only subclasses see it; the value is 0.
        /// </summary>
        [Register ("defaultConnectedTimeout")]
        protected const int DefaultConnectedTimeout = 0;

        /// <summary>
        /// Shared by every instance of the type: it resolves the Java class by its JNI name once
        /// and caches method IDs for each "name.signature" key used below.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/dicom/mobile/barcodescanner/ScanApiMessagesHandler", typeof (ScanApiMessagesHandler));

        /// <summary>
        /// Raw JNI class handle, taken from the same cached peer type that `_members` holds.
        /// </summary>
        internal static IntPtr class_ref {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        public override JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// Together with ThresholdType, this tells the Java.Lang.Object base whether a call comes
        /// from this exact type or from a managed subclass, which decides between a plain call and
        /// a virtual one.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Used when the runtime wraps a Java object that already exists; `transfer` says whether
        /// this wrapper takes over the incoming JNI reference.
        /// </summary>
        protected ScanApiMessagesHandler (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        [Register (".ctor", "(Landroid/app/Application;)V", "")]
        public unsafe ScanApiMessagesHandler (Application p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            const string signature = "(Landroid/app/Application;)V";

            // A handle is already set when the runtime built this object to wrap an existing Java
            // instance, so creating a second Java object is skipped.
            if (Handle != IntPtr.Zero)
                return;

            // One slot for the single Application argument; a null Application is passed to Java
            // as a null reference (IntPtr.Zero).
            JniArgumentValue* args = stackalloc JniArgumentValue [1];
            args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : p0.Handle);
            // StartCreateInstance allocates the Java object, and SetHandle takes over its local
            // reference. Only after that does FinishCreateInstance run the Java constructor, so
            // the handle must be set first for `this` to be usable as the target.
            var reference = _members.InstanceMethods.StartCreateInstance (signature, GetType (), args);
            SetHandle (reference.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance (signature, this, args);
        }

        /// <summary>
        /// Cached handler delegate, built on the first request and returned again on every later
        /// request.
        /// </summary>
        static Delegate cb_decreaseViewCount;

        /// <summary>
        /// The runtime finds this method through the third Register argument below and calls it
        /// when it binds the Java native method of a managed subclass.
        /// </summary>
        static Delegate GetDecreaseViewCountHandler ()
        {
            if (cb_decreaseViewCount == null)
                cb_decreaseViewCount = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr> (n_DecreaseViewCount));
            return cb_decreaseViewCount;
        }

        /// <summary>
        /// Entry point from Java: it finds the managed peer without taking ownership of the
        /// reference, then calls the virtual method, so an override in a subclass runs.
        /// </summary>
        static void n_DecreaseViewCount (IntPtr jnienv, IntPtr native__this)
        {
            var self = GetObject<ScanApiMessagesHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.DecreaseViewCount ();
        }

        /// <summary>
        /// A virtual invoke with no arguments (args is null), found by the key
        /// "decreaseViewCount.()V"; the Java object decides which implementation runs.
        /// </summary>
        [Register ("decreaseViewCount", "()V", "GetDecreaseViewCountHandler")]
        public virtual unsafe void DecreaseViewCount ()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod ("decreaseViewCount.()V", this, null);
        }

        /// <summary>
        /// The "destory" spelling must match the Java method name exactly, because both the lookup
        /// key and the Register name depend on it.
        /// </summary>
        static Delegate cb_destory;

        static Delegate GetDestoryHandler ()
        {
            if (cb_destory == null)
                cb_destory = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr> (n_Destory));
            return cb_destory;
        }

        static void n_Destory (IntPtr jnienv, IntPtr native__this)
        {
            var self = GetObject<ScanApiMessagesHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.Destory ();
        }

        [Register ("destory", "()V", "GetDestoryHandler")]
        public virtual unsafe void Destory ()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod ("destory.()V", this, null);
        }

        static Delegate cb_getSoftScanStatus;

        static Delegate GetGetSoftScanStatusHandler ()
        {
            if (cb_getSoftScanStatus == null)
                cb_getSoftScanStatus = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr> (n_GetSoftScanStatus));
            return cb_getSoftScanStatus;
        }

        static void n_GetSoftScanStatus (IntPtr jnienv, IntPtr native__this)
        {
            var self = GetObject<ScanApiMessagesHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.GetSoftScanStatus ();
        }

        /// <summary>
        /// The Java method returns void, so any status it produces does not come back through this
        /// call.
        /// </summary>
        [Register ("getSoftScanStatus", "()V", "GetGetSoftScanStatusHandler")]
        public virtual unsafe void GetSoftScanStatus ()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod ("getSoftScanStatus.()V", this, null);
        }

        static Delegate cb_increaseViewCount;

        static Delegate GetIncreaseViewCountHandler ()
        {
            if (cb_increaseViewCount == null)
                cb_increaseViewCount = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr> (n_IncreaseViewCount));
            return cb_increaseViewCount;
        }

        static void n_IncreaseViewCount (IntPtr jnienv, IntPtr native__this)
        {
            var self = GetObject<ScanApiMessagesHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.IncreaseViewCount ();
        }

        /// <summary>
        /// IncreaseViewCount and DecreaseViewCount each call their own Java method; the managed
        /// side keeps no count of its own.
        /// </summary>
        [Register ("increaseViewCount", "()V", "GetIncreaseViewCountHandler")]
        public virtual unsafe void IncreaseViewCount ()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod ("increaseViewCount.()V", this, null);
        }

        static Delegate cb_initizalize;

        static Delegate GetInitizalizeHandler ()
        {
            if (cb_initizalize == null)
                cb_initizalize = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr> (n_Initizalize));
            return cb_initizalize;
        }

        static void n_Initizalize (IntPtr jnienv, IntPtr native__this)
        {
            var self = GetObject<ScanApiMessagesHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.Initizalize ();
        }

        /// <summary>
        /// The "initizalize" spelling is the Java method name, used here as it stands.
        /// </summary>
        [Register ("initizalize", "()V", "GetInitizalizeHandler")]
        public virtual unsafe void Initizalize ()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod ("initizalize.()V", this, null);
        }

        /// <summary>
        /// The field name carries the JNI signature so that overloads with other parameter lists
        /// would get their own cached delegate.
        /// </summary>
        static Delegate cb_pairDevice_Ljava_lang_String_Ljava_lang_String_;

        static Delegate GetPairDevice_Ljava_lang_String_Ljava_lang_String_Handler ()
        {
            if (cb_pairDevice_Ljava_lang_String_Ljava_lang_String_ == null)
                cb_pairDevice_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr, IntPtr> (n_PairDevice_Ljava_lang_String_Ljava_lang_String_));
            return cb_pairDevice_Ljava_lang_String_Ljava_lang_String_;
        }

        /// <summary>
        /// Java passes two jstring references; each is turned into a managed string without taking
        /// ownership, so Java keeps its references.
        /// </summary>
        static void n_PairDevice_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            var self = GetObject<ScanApiMessagesHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            var p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            self.PairDevice (p0, p1);
        }

        /// <summary>
        /// "(Ljava/lang/String;Ljava/lang/String;)V" reads as two String parameters and a void
        /// return; that text after the dot forms the lookup key.
        /// </summary>
        [Register ("pairDevice", "(Ljava/lang/String;Ljava/lang/String;)V", "GetPairDevice_Ljava_lang_String_Ljava_lang_String_Handler")]
        public virtual unsafe void PairDevice (string p0, string p1)
        {
            // Each NewString creates a JNI local reference that must be released afterwards.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            // The finally block deletes both local references even if the Java call throws, so
            // repeated calls do not fill the local reference table.
            try {
                JniArgumentValue* args = stackalloc JniArgumentValue [2];
                args [0] = new JniArgumentValue (native_p0);
                args [1] = new JniArgumentValue (native_p1);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("pairDevice.(Ljava/lang/String;Ljava/lang/String;)V", this, args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p1);
            }
        }

        static Delegate cb_setOverlayView_Ljava_lang_Object_;

        static Delegate GetSetOverlayView_Ljava_lang_Object_Handler ()
        {
            if (cb_setOverlayView_Ljava_lang_Object_ == null)
                cb_setOverlayView_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetOverlayView_Ljava_lang_Object_));
            return cb_setOverlayView_Ljava_lang_Object_;
        }

        static void n_SetOverlayView_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var self = GetObject<ScanApiMessagesHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The argument is wrapped as a plain Java.Lang.Object without taking ownership of the
            // caller's reference.
            var p0 = GetObject<Java.Lang.Object> (native_p0, JniHandleOwnership.DoNotTransfer);
            self.SetOverlayView (p0);
        }

        [Register ("setOverlayView", "(Ljava/lang/Object;)V", "GetSetOverlayView_Ljava_lang_Object_Handler")]
        public virtual unsafe void SetOverlayView (Java.Lang.Object p0)
        {
            // A null object is passed to Java as a null reference (IntPtr.Zero) rather than as a
            // handle.
            JniArgumentValue* args = stackalloc JniArgumentValue [1];
            args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : p0.Handle);
            _members.InstanceMethods.InvokeVirtualVoidMethod ("setOverlayView.(Ljava/lang/Object;)V", this, args);
        }

        static Delegate cb_setSoftScanStatus_I;

        static Delegate GetSetSoftScanStatus_IHandler ()
        {
            if (cb_setSoftScanStatus_I == null)
                cb_setSoftScanStatus_I = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, int> (n_SetSoftScanStatus_I));
            return cb_setSoftScanStatus_I;
        }

        /// <summary>
        /// A Java int (I) arrives directly as a C# int, so no conversion is needed.
        /// </summary>
        static void n_SetSoftScanStatus_I (IntPtr jnienv, IntPtr native__this, int p0)
        {
            var self = GetObject<ScanApiMessagesHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.SetSoftScanStatus (p0);
        }

        [Register ("setSoftScanStatus", "(I)V", "GetSetSoftScanStatus_IHandler")]
        public virtual unsafe void SetSoftScanStatus (int p0)
        {
            // The int is passed by value inside the single argument slot.
            JniArgumentValue* args = stackalloc JniArgumentValue [1];
            args [0] = new JniArgumentValue (p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod ("setSoftScanStatus.(I)V", this, args);
        }

        static Delegate cb_setSoftScanTrigger_C;

        static Delegate GetSetSoftScanTrigger_CHandler ()
        {
            if (cb_setSoftScanTrigger_C == null)
                cb_setSoftScanTrigger_C = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, char> (n_SetSoftScanTrigger_C));
            return cb_setSoftScanTrigger_C;
        }

        /// <summary>
        /// The Java char (C) and the C# char are both 16-bit UTF-16 units, so the value passes
        /// through unchanged.
        /// </summary>
        static void n_SetSoftScanTrigger_C (IntPtr jnienv, IntPtr native__this, char p0)
        {
            var self = GetObject<ScanApiMessagesHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.SetSoftScanTrigger (p0);
        }

        [Register ("setSoftScanTrigger", "(C)V", "GetSetSoftScanTrigger_CHandler")]
        public virtual unsafe void SetSoftScanTrigger (char p0)
        {
            JniArgumentValue* args = stackalloc JniArgumentValue [1];
            args [0] = new JniArgumentValue (p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod ("setSoftScanTrigger.(C)V", this, args);
        }

        static Delegate cb_setTraces_Z;

        static Delegate GetSetTraces_ZHandler ()
        {
            if (cb_setTraces_Z == null)
                cb_setTraces_Z = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, bool> (n_SetTraces_Z));
            return cb_setTraces_Z;
        }

        /// <summary>
        /// A Java boolean (Z) arrives as a C# bool.
        /// </summary>
        static void n_SetTraces_Z (IntPtr jnienv, IntPtr native__this, bool p0)
        {
            var self = GetObject<ScanApiMessagesHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.SetTraces (p0);
        }

        [Register ("setTraces", "(Z)V", "GetSetTraces_ZHandler")]
        public virtual unsafe void SetTraces (bool p0)
        {
            // The bool is wrapped the same way as the int and char arguments above.
            JniArgumentValue* args = stackalloc JniArgumentValue [1];
            args [0] = new JniArgumentValue (p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod ("setTraces.(Z)V", this, args);
        }

        static Delegate cb_stopParing;

        static Delegate GetStopParingHandler ()
        {
            if (cb_stopParing == null)
                cb_stopParing = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr> (n_StopParing));
            return cb_stopParing;
        }

        static void n_StopParing (IntPtr jnienv, IntPtr native__this)
        {
            var self = GetObject<ScanApiMessagesHandler> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.StopParing ();
        }

        /// <summary>
        /// The "stopParing" spelling matches the Java method name exactly; it is the counterpart
        /// that ends a PairDevice call.
        /// </summary>
        [Register ("stopParing", "()V", "GetStopParingHandler")]
        public virtual unsafe void StopParing ()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod ("stopParing.()V", this, null);
        }
    }
}

/*
 * Managed binding for the scanner library's Java DeviceInfo class; it exposes no members of its
 * own, only the JNI peer plumbing. Instances wrap an existing Java reference with the handle
 * ownership given.
 */
using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Dicom.Mobile.Barcodescanner
{
    [global::Android.Runtime.Register("com/dicom/mobile/barcodescanner/DeviceInfo", DoNotGenerateAcw = true)]
    public class DeviceInfo : global::Java.Lang.Object
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("com/dicom/mobile/barcodescanner/DeviceInfo", typeof(DeviceInfo));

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
        /// The runtime uses this constructor to wrap a Java object handed back to managed code.
        /// </summary>
        protected DeviceInfo(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

using System;
using Android.App;
using Android.Runtime;
using CALMENO.Mobile.Router.Model;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
    [Application(Debuggable = false)]
    public class BELLAVANReceiveSmartApp : Application
    {
        /// <summary>
        /// The Web API service that communicates with the endpoints
        /// </summary>
        public static WebApiService Service { get; set; }
        public static DicomRouter AppRouter { get; set; }
        public static Android.App.Application Instance { get; private set; }
        public static Android.Content.Context Context { get; set; }

        public static BluetoothBarcodeScanner BluetoothScanner { get; set; }
        public static Messages Messages { get; set; }

        /// <summary>
        /// Indicates, whether data has been submitted already
        /// </summary>
        public static bool Submitted { get; set; }

        /// <summary>
        /// Xamarin.Android needs this constructor to create the managed object for the Java-side
        /// Application instance.
        /// </summary>
        public BELLAVANReceiveSmartApp(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Context and Instance are assigned before the services below are created, so both are
            // already set while those constructors run.
            Context = ApplicationContext;
            Instance = this;

            // init objects
            Service = new WebApiService((string)null);
            AppRouter = new DicomRouter();
            Messages = new Messages();

            BluetoothScanner = new BluetoothBarcodeScanner();
            BluetoothScanner.Init();

            // Static state lasts only for the process, so every fresh start begins unsubmitted.
            Submitted = false;

        }

        public override void OnTerminate()
        {
            base.OnTerminate();
            Service = null;
            AppRouter = null;
            Messages = null;
            // The scanner is stopped while the reference is still held.
            BluetoothScanner.Stop();
            BluetoothScanner = null;
            Context = null;
            Instance = null;
        }

    }
}

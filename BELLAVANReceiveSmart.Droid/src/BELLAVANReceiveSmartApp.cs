using System;
using Android.App;
using Android.Runtime;
using Android.Preferences;
using CC.Utilities.Services;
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
            // An empty or missing service_url keeps the service's built-in address.
            var serviceUrl = PreferenceManager.GetDefaultSharedPreferences(this).GetString("service_url", null);
            Service = new WebApiService(string.IsNullOrEmpty(serviceUrl) ? null : serviceUrl);
            AppRouter = new DicomRouter();
            Messages = new Messages();
            ServiceErrorListener.Instance.ServiceError += OnServiceError;

            BluetoothScanner = new BluetoothBarcodeScanner();
            BluetoothScanner.Init();

            // Static state lasts only for the process, so every fresh start begins unsubmitted.
            Submitted = false;

        }

        public override void OnTerminate()
        {
            base.OnTerminate();
            ServiceErrorListener.Instance.ServiceError -= OnServiceError;
            Service = null;
            AppRouter = null;
            Messages = null;
            // The scanner is stopped while the reference is still held.
            BluetoothScanner.Stop();
            BluetoothScanner = null;
            Context = null;
            Instance = null;
        }

        /// <summary>
        /// Request failures are reported here, possibly off the UI thread and without an exception.
        /// </summary>
        static void OnServiceError(Exception exception, IService service)
        {
            Messages?.ShowError(exception?.Message ?? Context.GetString(Resource.String.service_error));
        }

    }
}

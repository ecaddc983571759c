/*
 * Null and empty checks written as extension calls, which also work on a null receiver because
 * extension methods are static. Clone makes a deep copy by a JSON round trip, so only what
 * Json.NET writes survives. Computed members such as Shipment.ShipmentNumber are rebuilt from the
 * copied fields.
 */
using System;
using Newtonsoft.Json;

namespace Dicom.BELLAVANReceiveSmart.Services
{
    public static class ObjectExtensions
    {
        public static bool IsNullEmpty(this string obj) {
            return String.IsNullOrEmpty(obj);
        }
        public static bool IsNull(this object obj)
        {
            return obj == null;
        }

        public static bool IsNotNull(this object obj) {
            return obj != null;
        }

        public static bool IsNotNullEmpty(this string obj) {
            return !String.IsNullOrEmpty(obj);
        }

        public static T Clone<T>(this T source)
        {
            return JsonConvert.DeserializeObject<T>(
                JsonConvert.SerializeObject(source)
            );
        }
    }
}

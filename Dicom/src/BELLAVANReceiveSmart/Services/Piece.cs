/*
 * Models one scanned parcel within a ScanTransaction: its waybill, its ItemStatus code in State,
 * its scan time, optional reference fields and the local photo paths attached to it. RequiresImage
 * and CanRemove derive from State alone. GetImageNames turns each photo path into a pair of local
 * path and upload file name, built from the transaction's shipment number, the scan time and the
 * state. ScanTransaction.ToDict collects those pairs into its upload list and sends the names in
 * its image fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using PCLStorage;
using System.Threading.Tasks;

namespace Dicom.BELLAVANReceiveSmart.Services
{
    public class Piece 
    {
        public bool IsAlien { get; set; }
        public string State{ get; set; }
        public string Waybill { get; set; }
        public DateTime ScanTime { get; set; }
        /// <summary>
        /// Damaged, no-label, label-error and misdirected pieces need at least one photo before
        /// ScanTransaction.IsCompleted can be true.
        /// </summary>
        public bool RequiresImage {
            get {
                return State == ItemStatus.Damaged || State == ItemStatus.NoLabel || State == ItemStatus.LabelError || State == ItemStatus.Misdirected;
            }
        }
        public bool CanRemove {
            get {
                return State == ItemStatus.Misdirected || State == ItemStatus.NoLabel;
            }
        }

        public string Dns { get; set; }
        public string PackingSlip { get; set; }
        public string Part { get; set; }
        public string OtherRef { get; set; }
        /// <summary>
        /// Checked by ToDict: a misdirected piece with this flag set is reported under "labelerror"
        /// instead of "parcelid".
        /// </summary>
        public bool IsLabeledError { get; set; }

        /// <summary>
        /// Order matters here: GetImageNames numbers the upload names by position in this list,
        /// starting at 1.
        /// </summary>
        public List<string> ImagePaths { get; set; }

        public Piece()
        {
            ImagePaths = new List<string>();
        }

        /// <summary>
        /// Adding a path that is already present does nothing, so each path appears once and each
        /// photo gets its own number.
        /// </summary>
        public void RegisterImage(string image) {
            if (!ImagePaths.Contains(image))
            {
                ImagePaths.Add(image);
            }
        }
        public void UnregisterImage(string image) {
            if (ImagePaths.Contains(image)) {
                ImagePaths.Remove(image);
            }
        }

        /// <summary>
        /// Expects State to be set, because it is lowercased to give the default event name.
        /// </summary>
        public async Task<List<Tuple<string, string>>> GetImageNames(ScanTransaction trans) {
            var result = new List<Tuple<string, string>>();
            var evt = State.ToLower();

            // Example: State "DL" keeps the event "dl", while the four photo states get the word
            // names below.
            if (State == ItemStatus.NoLabel)
            {
                evt = "nolabel";
            }
            else if (State == ItemStatus.Damaged)
            {
                evt = "damaged";
            }
            else if (State == ItemStatus.Misdirected)
            {
                evt = "misdirect";
            }
            else if (State == ItemStatus.LabelError)
            {
                evt = "labelerror";
            }


            var counter = 1;

            foreach (var path in ImagePaths) {
                var img = path.ToLower().StartsWith("file://") ? path.Substring(7) : path;
                var imgf = await FileSystem.Current.GetFileFromPathAsync(img);
                var refnum = trans.Shipment.ShipmentNumber;
                var datetime = this.ScanTime.ToString("MMddyyyyHHmmss");
                var parcelID = this.Waybill;
                var ext = img.Substring(img.LastIndexOf('.') + 1).ToLower();
                // The file is opened only to read its byte length for the name, then closed.
                var stream = await imgf.OpenAsync(PCLStorage.FileAccess.Read);
                var length = stream.Length;
                stream.Dispose();
                // The default name is shipment, 14-digit scan time, event, waybill, photo number,
                // byte size and extension. Example: the second photo of waybill W9 in shipment R1,
                // a 2048-byte jpg, becomes R1_<time>_damaged_W9_2_2048.jpg.
                var uploadName = string.Format("{0}_{1}_{2}_{3}_{4}_{5}.{6}", refnum, datetime, evt, parcelID, counter, length, ext);

                // A no-label piece has no usable waybill, so its name carries the four reference
                // fields instead, each "0" when empty, and drops the byte size.
                if (this.State == ItemStatus.NoLabel)
                {
                    var d = this.Dns;
                    if (this.Dns.IsNullEmpty())
                    {
                        d = "0";
                    }
                    var ps = this.PackingSlip;
                    if (this.PackingSlip.IsNullEmpty())
                    {
                        ps = "0";
                    }
                    var p = this.Part;
                    if (this.Part.IsNullEmpty())
                    {
                        p = "0";
                    }
                    var o = this.OtherRef;
                    if (this.OtherRef.IsNullEmpty())
                    {
                        o = "0";
                    }
                    uploadName = string.Format("{0}_{1}_{2}_{3}_{4}_{5}_{6}_{7}.{8}", refnum, datetime, evt, d, ps, p, o, counter, ext);
                }
                else if (this.State == ItemStatus.Misdirected)
                {
                    // Misdirected names drop the event word but keep the waybill, photo number and
                    // size.
                    uploadName = string.Format("{0}_{1}_{2}_{3}_{4}.{5}", refnum, datetime, parcelID, counter, length, ext);
                }
                result.Add(new Tuple<string, string>(img, uploadName));
                counter++;
            }

            return result;
        }
    }
}

/*
 * Tracks how the pieces of one shipment are received during scanning and turns the outcome into
 * the field map the backend expects. A transaction starts from the shipment's listed pieces and
 * known statuses. Each scan goes through PreSetPiece, which maps the scanned code to its main
 * waybill and picks a state, then through SetPiece, which updates or adds the Piece. Pieces that
 * belong to other shipments are also added to a child transaction in OtherTransactions, sharing
 * the same Piece objects. Validate and IsCompleted gate submission, Fragment splits the work per
 * shipment, and ToDict builds the fields and upload list for each.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json;
using PCLStorage;

namespace Dicom.BELLAVANReceiveSmart.Services
{
    //Scan transaction is used to track inconsistencies in scanned items
    public class TransactionDict : Dictionary<string, string> {
        /// <summary>
        /// Pairs of local image path and upload name, filled by ToDict from Piece.GetImageNames for
        /// every photographed piece.
        /// </summary>
        public List<Tuple<string, string>> FilesForUpload { get; set; }
        public TransactionDict() {
            FilesForUpload = new List<Tuple<string, string>>();    
        }

        /// <summary>
        /// Joins repeated keys with commas instead of overwriting them. Example: appending "A" and
        /// then "B,C" to "parcelid" leaves "A,B,C".
        /// </summary>
        public void Append(string key, string value) {
            this[key] = this.ContainsKey(key) ? this[key] + "," + value : value;
        }
    }
    public class ScanTransaction{
        public Shipment Shipment { get; set; }
        /// <summary>
        /// Child transactions for other shipments whose pieces turned up in this one, created by
        /// PreSetPiece when first needed.
        /// </summary>
        public List<ScanTransaction> OtherTransactions { get; set; }

        public PieceCollection Pieces { get; set; }
        public bool IsDirty { get; set; }
        /// <summary>
        /// Set only by the shipment constructor, from the states the pieces had on load.
        /// </summary>
        public bool IsResolved { get; private set; }

        /// <summary>
        /// Leaves Shipment, Pieces and OtherTransactions null, while the members below expect them
        /// to be set.
        /// </summary>
        public ScanTransaction() {
            
        }

        /// <summary>
        /// With setShipmentPieces false the transaction starts empty; child and fragment
        /// transactions are built this way so they hold only the pieces added to them later.
        /// </summary>
        public ScanTransaction(Shipment shipment, bool setShipmentPieces = true)
        {
            OtherTransactions = new List<ScanTransaction>();
            this.Shipment = shipment;
            //initially we have all pieces that the shipment has, in their known status or not scanned (NA)
            Pieces = new PieceCollection();
            if (setShipmentPieces)
            {
                // Each entry of shipment.Pieces is the list of codes for one piece. The first code
                // is taken as its waybill and is the key looked up in PieceStatuses.
                foreach (var p in shipment.Pieces)
                {
                    string state = null;
                    if (shipment.PieceStatuses.ContainsKey(p[0]))
                    {
                        state = shipment.PieceStatuses[p[0]];
                    }
                    else
                    {
                        // A piece without a known status counts as misdirected when the whole
                        // shipment is, and otherwise as not yet scanned.
                        state = shipment.IsMisdirected ? ItemStatus.Misdirected : ItemStatus.NotScanned;
                    }
                    Pieces.Add(new Piece { Waybill = p[0], State = state, ScanTime = DateTime.Now });
                }
            }

            //all pieces scanned
            var pSame = Pieces.All(p => p.State != ItemStatus.NotScanned);
            // Example: a normal shipment whose statuses already cover every piece is resolved, and
            // so is one with no pieces, since All is true on an empty list. A misdirected shipment
            // is resolved once it has any piece.
            IsResolved = (pSame && !shipment.IsMisdirected) || (shipment.IsMisdirected && Pieces.Count > 0);
        }

        public Tuple<bool, string> Validate() {
            var valid = true;
            var message = "";
            //explain why validation failed
            var notScannedCount = Pieces.Count(p => p.State == ItemStatus.NotScanned);
            // Misdirected pieces are left out of this count even though they need photos;
            // IsCompleted still counts them.
            var requiresImageCount = Pieces.Count(p => p.RequiresImage && p.ImagePaths.Count == 0 && p.State != ItemStatus.Misdirected);

            if (notScannedCount > 0)
            {
                message += string.Format("You have {0} items that are not scanned", notScannedCount);
                valid = false;
            }
            if (requiresImageCount > 0)
            {
                // A newline separates the two messages only when both apply, e.g. "You have 2
                // items that are not scanned" followed by "You have 1 items that require photos to
                // be taken".
                if (notScannedCount > 0) {
                    message += "\n";
                }
                message += string.Format("You have {0} items that require photos to be taken", requiresImageCount);
                valid = false;
            }
            return new Tuple<bool, string>(valid, message);
        }

        /// <summary>
        /// Turns every piece still not scanned into NotReceived, so ToDict reports it instead of
        /// skipping it.
        /// </summary>
        public void MarkAllPiecesMissing()
        {
            foreach (var p in Pieces)
            {
                if (p.State == ItemStatus.NotScanned)
                {
                    p.State = ItemStatus.NotReceived;
                }
            }
        }

        public bool IsCompleted
        {
            get
            {
                var valid = Pieces.All(p => p.State != ItemStatus.NotScanned);

                // For a misdirected shipment the scan states are ignored and only the piece count
                // has to match the shipment's list. Example: 2 pieces against 3 listed is not
                // complete.
                if (this.Shipment.IsMisdirected)
                {
                    valid = Pieces.Count == this.Shipment.Pieces.Count;
                }

                // Every piece that needs a photo, misdirected ones included, must have at least
                // one.
                var hasImages = Pieces.All(p => !p.RequiresImage || (p.RequiresImage && p.ImagePaths.Count > 0));

                return valid && hasImages;
            }
        }

        /// <summary>
        /// Returns an already completed task; no work here is asynchronous.
        /// </summary>
        public Task<List<ScanTransaction>> Fragment() {
            var result = new List<ScanTransaction>();
            //nothing was scanned, we carry on just the shipment state.
            var isEmpty = OtherTransactions.Count(p => p.Pieces.Count > 0) == 0;
            if (isEmpty)
            {
                result.Add(this);
            }
            else
            {
                // Alien pieces sit in this list and in their child transaction, so they are left
                // out here and each piece is reported once, under its own shipment.
                var p = new ScanTransaction(Shipment,false);
                p.Pieces.AddRange(Pieces.Where(piece => !piece.IsAlien));
                result.Add(p);
                result.AddRange(OtherTransactions.Where(p1 => p1.Pieces.Count > 0));
            }
            return Task.FromResult(result);
        }

        /// <summary>
        /// Example: with shipment pieces [["W1","A1"]], passing "A1" returns "W1". A code found in
        /// no entry comes back unchanged.
        /// </summary>
        public string GetFirstOrDefaultWaybill(string w)
        {
            foreach (var pieceset in Shipment.Pieces)
            {
                foreach (var word in pieceset)
                {
                    if (word == w)
                    {
                        return pieceset[0];
                    }
                }
            }
            return w;
        }

        /// <summary>
        /// Returns what SetPiece takes, in its parameter order: main waybill, state, whether the
        /// piece is alien, and the child transaction it also belongs to.
        /// </summary>
        public async Task<Tuple<string, string, bool, ScanTransaction>> PreSetPiece(WebApiService service, string w, string state = null)
        {
            var waybill = this.GetFirstOrDefaultWaybill(w);
            var isAlien = false;

            // An empty state is treated like a missing one and is resolved from the waybill.
            if (state.IsNullEmpty()) {
                state = ResolveState(waybill);
            }

            ScanTransaction otherTrans = null;
            // Within a misdirected shipment every piece is already misdirected, so no child
            // transaction is made.
            if (state == ItemStatus.Misdirected && !Shipment.IsMisdirected)
            {
                //piece is for a different shipment, 
                isAlien = true;
                otherTrans = this.OtherTransactions.FirstOrDefault(t => t.IsPartOfShipment(waybill));
                //no transaction for it has been created yet, we create one
                if (otherTrans == null)
                {
                    // Fetches the other shipment through the service. The child transaction starts
                    // with no pieces.
                    otherTrans = new ScanTransaction(await service.GetShipment(waybill), false);
                    this.OtherTransactions.Add(otherTrans);
                }
                //since we know it is a different shipment, set the state to received
                //this is to prevent recursion of piece in shipment(s) and piece(s) not in shipment situation
                if (!otherTrans.Shipment.IsMisdirected)
                {
                    state = ItemStatus.Received;
                }
            }
            return new Tuple<string, string, bool, ScanTransaction>(waybill, state, isAlien, otherTrans);
        }

        /// <summary>
        /// Expects the values returned by PreSetPiece, and returns the Piece it updated or created.
        /// </summary>
        public async Task<Piece> SetPiece(string waybill, string state, bool isAlien, ScanTransaction otherTrans)
        {
            var existing = this.Pieces.FirstOrDefault(p => p.Waybill == waybill);

            // A scan of a waybill already present only updates its state and time. A no-label scan
            // always adds a new piece, since several can share an empty waybill.
            if (state != ItemStatus.NoLabel && existing != null)
            {
                existing.State = state;
                existing.ScanTime = DateTime.Now;
                return existing;
            }
            else
            {
                //handle no label case
                var piece = new Piece { Waybill = waybill, State = state };
                this.Pieces.Add(piece);
                piece.ScanTime = DateTime.Now;
                // An alien piece goes into both this transaction and otherTrans as the same
                // object, so later state or photo changes show in both.
                piece.IsAlien = isAlien;

                if (otherTrans != null)
                {
                    otherTrans.Pieces.Add(piece);
                }

                return piece;
            }
        }

        /// <summary>
        /// Removes the piece from this transaction and from every child, keeping the shared
        /// references in step.
        /// </summary>
        public void RemovePiece(Piece p)
        {
            if (this.Pieces.Contains(p))
            {
                this.Pieces.Remove(p);
            }

            foreach (var other in this.OtherTransactions)
            {
                other.RemovePiece(p);
            }
        }

        /// <summary>
        /// Matches any code of any piece entry, not just the first, to decide whether a scan
        /// belongs to this shipment.
        /// </summary>
        public bool IsPartOfShipment(string piece)
        {
            foreach (var s in this.Shipment.Pieces)
            {
                foreach (var word in s) {
                    if (piece == word)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Example: an empty code gives NoLabel; a code that is not listed, or any code on a
        /// misdirected shipment, gives Misdirected; a listed code on a normal shipment gives
        /// Received.
        /// </summary>
        public string ResolveState(string waybill)
        {
            if (String.IsNullOrEmpty(waybill)) {
                return ItemStatus.NoLabel;
            }

            if (!this.IsPartOfShipment(waybill) || Shipment.IsMisdirected)
            {
                return ItemStatus.Misdirected;
            }
            else
            {
                return ItemStatus.Received;
            }
        }

        public async Task<TransactionDict> ToDict() {
            var result = new TransactionDict();
            result["refnum"] = this.Shipment.ShipmentNumber;


            //create a dictionary corresponding to the one defined by the backend
            var groups = Pieces.GroupBy(p => p.State);

            foreach (var g in groups) {
                List<string> images = null;
                var piecesList = g.ToList();
                var pieces = piecesList.Select(p => p.Waybill);
                switch (g.Key)
                {
                    case ItemStatus.Received:
                        // The received and misdirected groups both feed "parcelid".
                        result.Append("parcelid", string.Join(",", pieces));
                        break;
                    case ItemStatus.Damaged:
                        result["damage"] = string.Join(",", pieces);
                        images = new List<string>();
                        foreach (var p in piecesList) {
                            var i = await p.GetImageNames(this);
                            // Each piece's upload names are comma-joined, then the pieces are
                            // joined again, giving one flat list such as "a.jpg,b.jpg,c.jpg".
                            images.Add(string.Join(",", i.Select(p1 => p1.Item2)));
                            result.FilesForUpload.AddRange(i);
                        }
                        result["imagesdamage"] = string.Join(",", images);
                        break;
                    case ItemStatus.LabelError:
                        images = new List<string>();
                        foreach (var p in piecesList)
                        {
                            var i = await p.GetImageNames(this);
                            images.Add(string.Join(",", i.Select(p1 => p1.Item2)));
                            result.FilesForUpload.AddRange(i);
                        }
                        // Shares the "labelerror" key with misdirected label errors.
                        result.Append("labelerror", string.Join(",", images));
                        break;
                    case ItemStatus.Misdirected:
                        var labelError = new List<Piece>();
                        var received = new List<Piece>();
                        // Misdirected pieces are split by IsLabeledError: flagged ones are
                        // reported as label errors and the rest as received.
                        foreach (var p in piecesList) {
                            if (p.IsLabeledError)
                            {
                                labelError.Add(p);
                            }
                            else {
                                received.Add(p);
                            }
                        }

                        var labelErrors = labelError.Select(p => p.Waybill);
                        var receivedPieces = received.Select(p => p.Waybill);

                        if (labelErrors.Count() > 0)
                        {
                            result.Append("labelerror", string.Join(",", labelErrors));
                        }
                        if (receivedPieces.Count() > 0)
                        {
                            result.Append("parcelid", string.Join(",", receivedPieces));
                        }
                        images = new List<string>();
                        foreach (var p in piecesList)
                        {
                            var i = await p.GetImageNames(this);
                            images.Add(string.Join(",", i.Select(p1 => p1.Item2)));
                            result.FilesForUpload.AddRange(i);
                        }
                        // The photos of all misdirected pieces go here, whichever of the two keys
                        // their waybill went to.
                        result["imagesmisdirect"] = string.Join(",", images);
                        break;
                    case ItemStatus.NoLabel:
                        images = new List<string>();
                        foreach (var p in piecesList)
                        {
                            var i = await p.GetImageNames(this);
                            images.Add(string.Join(",", i.Select(p1 => p1.Item2)));
                            result.FilesForUpload.AddRange(i);
                        }
                        // No-label pieces are reported only through their photo names, which carry
                        // the reference fields in place of a waybill.
                        result["nolabel"] = string.Join(",", images);
                        break;
                    case ItemStatus.NotReceived:
                        // Lists the waybills marked NotReceived, for example by
                        // MarkAllPiecesMissing.
                        result["notrecieved"] = string.Join(",", pieces);
                        break;
                    //not scanned
                    default:
                        // Any state code without a case here, not only NotScanned, is left out of
                        // the map.
                        break;
                }


            }

            return result;
        }

    }

}

/*
 * Holds the shipment screen's state, shared across screens through the router. It keeps the
 * transactions produced by fragmenting, the transaction shown in the list, the one whose piece is
 * being edited, the active tab and a lock flag. PiecesAdapter reads DisplayedTransaction and
 * IsLocked; PieceDetailsActivity reads CurrentTransaction.
 */
using CALMENO.Mobile.Routing;
using Dicom.BELLAVANReceiveSmart.Services;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
    public class ShipmentReconciliationViewModel : IViewModel, ISerializableViewModel
    {
        public List<ScanTransaction> Transactions { get; set; } = null;
        public ScanTransaction DisplayedTransaction { get; set;}
        public ScanTransaction CurrentTransaction { get; set; }
        public int ActiveTab { get; set; }
        public bool IsLocked { get; set; } = false;

        public bool NeedMisdirectScreen
        {
            // True only when fragmenting split the shipment into more than one transaction.
            get
            {
                return Transactions.IsNotNull() && Transactions.Count > 1;
            }
        }

        public bool HasMissing
        {
            get
            {
                // Without a displayed transaction, nothing counts as missing.
                if(DisplayedTransaction.IsNotNull())
                {
                    return DisplayedTransaction.Pieces.Any(p => p.State == PieceState.MISSING);
                }

                return false;
            }
        }

        public bool ShowNext
        {
            get { return !IsLocked; }
        }

        public async Task CheckMisdirects()
        {
            // Replaces Transactions with the fragments of the service's current transaction.
            Transactions = await BELLAVANReceiveSmartApp.Service.CurrentTransaction.Fragment();
        }

        public Task Init()
        {
            // No setup work is done; the returned task only runs an empty action.
            return Task.Factory.StartNew(() => { });
        }
    }
}

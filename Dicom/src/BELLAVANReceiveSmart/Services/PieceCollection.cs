/*
 * A list of pieces that also remembers one selected position. SetSelected by piece stores IndexOf,
 * so a piece not in the list gives -1 and Selected returns null. The index starts at 0 and is not
 * adjusted when items are added or removed.
 */
using System.Collections.Generic;

namespace Dicom.BELLAVANReceiveSmart.Services
{
    public class PieceCollection : List<Piece>
    {
        public int SelectedIndex { get; private set; }

        public Piece Selected { 
            get {
                if (SelectedIndex < 0) {
                    return null;
                } else {
                    return this[SelectedIndex];
                }
            }
        }

        public void SetSelected(int index)
        {
            SelectedIndex = index;
        }

        public void SetSelected(Piece p)
        {
            SelectedIndex = this.IndexOf(p);
        }
    }
}

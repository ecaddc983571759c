/*
 * Reports a pairing outcome, with IsCompleted derived from whether Error is set.
 */
using System;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public class PairingEventArgs : EventArgs
	{
        public string Error { get; set; }
        public bool IsCompleted { get { return Error.IsNull(); } }
	}
}

/*
 * Carries one scanned barcode's text to handlers, with room for a validity flag and an error;
 * HasError reports whether Error is set.
 */
using System;
using Dicom.BELLAVANReceiveSmart.Services;

namespace Dicom.BELLAVANReceiveSmart.Droid
{
	public class BarcodeScanEventArgs : EventArgs
	{
		public string Data { get; set; }
		public bool IsValid { get; set; }
		public Exception Error { get; set; }
		public bool HasError { get { return Error.IsNotNull(); } }

		public BarcodeScanEventArgs()
		{

		}

		public BarcodeScanEventArgs(string data)
		{
			this.Data = data;
		}

	}
}

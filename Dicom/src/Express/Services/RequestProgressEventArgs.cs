/*
 * Progress snapshot for an upload: total size, bytes sent so far, and bytes in the latest chunk.
 * TransferPercent rounds sent/total to 0–100; for example, 250 of 1000 gives 25.
 */
using System;
namespace Dicom.Express.Services
{
	public class RequestProgressEventArgs
	{
		public long ContentLength { get; protected set; }
		public long TotalBytesTransfered { get; protected set; }
		public long ByteTransfered { get; protected set; }
		public float Ratio { get { return 1f * ContentLength / TotalBytesTransfered; } }
		public int TransferPercent { get { return (int)Math.Round(100*(1f * TotalBytesTransfered / ContentLength)); } }


		public RequestProgressEventArgs(long totalBytes, long totalbytesUploaded, long newBytes)
		{
			ContentLength = totalBytes;
			TotalBytesTransfered = totalbytesUploaded;
			ByteTransfered = newBytes;
		}
	}
}

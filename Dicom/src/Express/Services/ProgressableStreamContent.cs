/*
 * Sends a stream of known length as HTTP request content, copying it to the request stream in
 * fixed blocks and reporting progress after each write. The length comes from the wrapped stream's
 * Length and is reported through TryComputeLength, so the stream must support Length. The wrapped
 * stream is disposed once sending ends.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Dicom.Express.Services
{
	/// <summary>
	/// Sends a stream in blocks, raising ProgressChanged after each block.
	/// </summary>
	public class ProgressableStreamContent : HttpContent
	{
		const int BufferSize = 4096;
		readonly Stream content;

		public event EventHandler<RequestProgressEventArgs> ProgressChanged;

		public ProgressableStreamContent(Stream content, float share)
		{
			this.content = content;
		}

		public long Size => content.Length;

		protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
		{
			var buffer = new byte[BufferSize];
			long sent = 0;
			using (content)
			{
				int read;
				while ((read = await content.ReadAsync(buffer, 0, buffer.Length)) > 0)
				{
					await stream.WriteAsync(buffer, 0, read);
					sent += read;
					// For a 10,000-byte stream, the events report sent as 4096, 8192 and 10,000,
					// with read as 4096, 4096 and 1808.
					ProgressChanged?.Invoke(this, new RequestProgressEventArgs(Size, sent, read));
				}
			}
		}

		protected override bool TryComputeLength(out long length)
		{
			length = Size;
			return true;
		}
	}
}

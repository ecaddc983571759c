/*
 * File helpers built on PCLStorage. WriteFileToStream copies a file into a given stream in 64-byte
 * chunks on a worker task and reports the cumulative percentage after each chunk.
 * GetFileReadStream only opens a file for reading.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using PCLStorage;
using System.Threading.Tasks;

namespace Dicom.BELLAVANReceiveSmart.Services
{
    public static class StreamHelpers 
    {
        public static async Task WriteFileToStream(Stream outStream, string filePath, Action<float> notifyProgress)
        {
            // Unwrap makes the returned task finish when the inner async copy finishes, not when
            // it merely starts.
            await Task.Factory.StartNew(async () =>
            {
                var f = await FileSystem.Current.GetFileFromPathAsync(filePath);
                var stream = await f.OpenAsync(PCLStorage.FileAccess.Read);
                var length = stream.Length;
                var count = length / 64L;
                // The chunk count rounds up. Example: a 130-byte file gives 2 + 1 = 3 chunks of
                // 64, 64 and 2 bytes, reporting about 33.3, 66.7 and 100. A zero-length file runs
                // no chunks and reports nothing.
                count += length % 64L > 0L ? 1 : 0;

                var buffer = new byte[64];
                int index = 0;
                float progress = 100.0f / (float)count;
                int read = 64;

                for (int i = 0; i < count; i++) {
                    index = i * 64;
                    read = (int)(i + 1 < count ? 64L : length - index);
                    stream.Read(buffer, 0, read);
                    outStream.Write(buffer, 0, read);
                    if (notifyProgress != null)
                    {
                        notifyProgress.Invoke((i+1)*progress);
                    }
                }
                stream.Dispose();
            }).Unwrap();
        }

        /// <summary>
        /// The caller owns the returned stream and must dispose it.
        /// </summary>
        public static async Task<Stream> GetFileReadStream(string filePath)
        {
            var f = await FileSystem.Current.GetFileFromPathAsync(filePath);
            var stream = await f.OpenAsync(PCLStorage.FileAccess.Read);

            return stream;
        }
    }
}

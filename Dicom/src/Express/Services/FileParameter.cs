/*
 * Describes one file part of a multipart upload; FileStream is a factory awaited only when the
 * request body is built.
 */
using System;
using System.IO;
using System.Threading.Tasks;
namespace Dicom.Express.Services
{
	public class FileParameter
	{
		public long ContentLength { get; set; }
		public Func<Task<Stream>> FileStream { get; set; }
		public string FileName { get; set; }
		public string ContentType { get; set; }
		public string Name { get; set; }
	}
}

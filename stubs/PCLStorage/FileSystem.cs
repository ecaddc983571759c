// Stand-in of PCLStorage: files opened by path on System.IO.
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PCLStorage
{
	public enum FileAccess { Read, ReadAndWrite }

	public interface IFile
	{
		string Path { get; }
		Task<Stream> OpenAsync(FileAccess fileAccess, CancellationToken cancellationToken = default);
	}

	public interface IFileSystem
	{
		Task<IFile> GetFileFromPathAsync(string path, CancellationToken cancellationToken = default);
	}

	public static class FileSystem
	{
		public static IFileSystem Current { get; } = new LocalFileSystem();

		class LocalFileSystem : IFileSystem
		{
			public Task<IFile> GetFileFromPathAsync(string path, CancellationToken cancellationToken = default)
			{
				return Task.FromResult<IFile>(File.Exists(path) ? new LocalFile(path) : null);
			}
		}

		class LocalFile : IFile
		{
			public LocalFile(string path) { Path = path; }
			public string Path { get; }

			public Task<Stream> OpenAsync(FileAccess fileAccess, CancellationToken cancellationToken = default)
			{
				Stream s = fileAccess == FileAccess.Read ? File.OpenRead(Path) : File.Open(Path, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
				return Task.FromResult(s);
			}
		}
	}
}

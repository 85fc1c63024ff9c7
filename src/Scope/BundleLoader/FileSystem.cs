using System;
using System.IO;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
	/// <summary>
	/// A wrapper for file system namespaces and operations.
	/// </summary>
	public class FileSystem : IFileSystem
	{
		public void CreateDirectory(string path)
		{
			Directory.CreateDirectory(path);
		}

		public bool FileExists(string path)
		{
			return File.Exists(path);
		}

		public bool DirectoryExists(string path)
		{
			return Directory.Exists(path);
		}

		public void DeleteDirectory(string path, bool recursive)
		{
			Directory.Delete(path, recursive);
		}

		public string[] GetFiles(string path)
		{
			return Directory.GetFiles(path);
		}

		public string[] GetFiles(string path, string searchPattern)
		{
			return Directory.GetFiles(path, searchPattern);
		}

		public string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
		{
			return Directory.GetFiles(path, searchPattern, searchOption);
		}

		public FileStream OpenReadFile(string path)
		{
			return File.OpenRead(path);
		}

		public byte[] ReadAllBytes(string path)
		{
			return File.ReadAllBytes(path);
		}

		public async Task<byte[]> ReadAllBytesAsync(string path)
		{
			// FileMode.Open throws if the file does not exist; the finally block disposes the
			// stream on every path, including a failed read.
			FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
			try
			{
				// the FileStream object has an asynchronous method on it, with which we can read bytes from file and save them to array
				byte[] contents = new byte[stream.Length];
				// The (int) cast limits this to files under 2 GB. A single ReadAsync may return
				// fewer bytes than requested, so reads repeat until the buffer is full or the stream ends.
				int total = 0;
				while (total < contents.Length)
				{
					int read = await stream.ReadAsync(contents, total, contents.Length - total);
					if (read == 0)
					{
						Array.Resize(ref contents, total);
						break;
					}
					total += read;
				}

				// Close and the Dispose in finally both end up disposing the stream; a second
				// Dispose has no effect.
				stream.Close();
				return contents;
			}
			finally
			{
				stream?.Dispose();
			}
		}

		public void MoveFile(string from, string to)
		{
			File.Move(from, to);
		}

		public void DeleteFile(string path)
		{
			File.Delete(path);
		}

		public void CopyFile(string from, string to, bool overwrite)
		{
			File.Copy(from, to, overwrite);
		}

		public async Task CopyFileAsync(string from, string to, bool overwrite)
		{
			// When overwrite is false and the target exists, this returns silently instead of
			// throwing as File.Copy does.
			if (!overwrite && File.Exists(to))
			{
				return;
			}

			// Both streams are opened with FileOptions.Asynchronous so CopyToAsync does real async
			// I/O; SequentialScan hints that the file is read front to back.
			using (FileStream sourceStream = new FileStream(from, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.Asynchronous | FileOptions.SequentialScan))
			using (FileStream destinationStream = new FileStream(to, FileMode.Create, FileAccess.Write, FileShare.None, 4096, FileOptions.Asynchronous | FileOptions.SequentialScan))
			{
				await sourceStream.CopyToAsync(destinationStream);
			}
		}

		public void CreateFile(string path, Stream stream)
		{
			// Copies from the stream's current position to its end; the caller keeps ownership of
			// the stream and closes it.
			using (var fileStream = new FileStream(path, FileMode.Create))
			{
				stream.CopyTo(fileStream);
			}
		}

		public long GetFileSize(string path)
		{
			return new FileInfo(path).Length;
		}
	}
}

using System.IO;
using System.Threading.Tasks;
using UnityGLTF;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Gives the glTF importer the files its document refers to (buffers, images), relative to the
	/// unpacked bundle folder.
	/// </summary>
	public class ScopeFileLoader : IDataLoader
	{
		private readonly string rootDirectory;

		public ScopeFileLoader(string rootDirectory)
		{
			this.rootDirectory = rootDirectory;
		}

		public Task<Stream> LoadStreamAsync(string relativeFilePath)
		{
			return Task.FromResult<Stream>(File.OpenRead(Path.Combine(rootDirectory, relativeFilePath)));
		}
	}
}

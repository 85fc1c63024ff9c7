/*
 * Contract for archive access with a password: async extraction to a directory, a file-presence
 * check, and reading one file as bytes.
 */
using System.Threading.Tasks;

namespace Scope
{
	public interface IArchivist
	{
		Task UnarchiveToDirectory (string path, string destinationPath, string password);
		bool CheckForFileInArchive(string path, string filePattern, string password);
		byte[] ReadFileFromArchive(string archivePath, string fileName, string password);
	}
}

/*
 * Read-only description of a downloadable bundle; only FileSize can be set through this interface.
 */
namespace Scope.Core
{
	public interface IArBundleDescription
	{
		// is SDK related id
		int Id { get; }
		int FileSize { get; set; }
		int DownloadCount { get; }
		string DownloadUrl { get; }
		bool Encrypted { get; }
	}
}

/*
 * Supplies the directory path where bundle content is located.
 */
namespace Scope.BundleLoader
{
	public interface IBundleDirectoryProvider
	{
		string BundleDirectory { get; }
	}
}

/*
 * Asynchronously extracts the bundle behind a reader into the given directory.
 */
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
    public interface IBundleUnarchiver
    {
        Task UnarchiveToDirectory(IBundleReader bundleReader, string tempdir);
    }
}

/*
 * Places the bundle extraction folder under the application temporary cache, rebuilt on each read.
 */
using System.IO;

namespace Scope.BundleLoader
{
    public class BundleDirectoryProvider : IBundleDirectoryProvider
    {
        public string BundleDirectory => Path.Combine(CachedApplication.ApplicationTemporaryCachePath, "Temp_LoadingBundle");
    }
}

/*
 * Exposes a bundle's content and package descriptions, its file path, and the load steps needed to
 * read it.
 */
using System.Collections.Generic;
using Scope.Core;

namespace Scope.BundleLoader
{
    public interface IBundleReader
    {
        IArContentDescription ARContent { get; }
        IArBundleDescription ARBundle { get; }
        string Filepath { get; }

        List<ILoadStep> GetLoadSteps();
    }
}

using System;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Part of the progress bar/percentage loading count.
    /// This allows sub-portions to be split and the initial one to be adjusted by a subportion.
    /// </summary>
    public interface ILoadProgress
    {
        /// <summary>
        /// Raised whenever Progress is set, so the aggregate progress can be recomputed.
        /// </summary>
        event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// Within the current portion, the progress percentage.
        /// </summary>
        float Progress { get; set; }

        /// <summary>
        /// The given weight of this portion compared to others.
        /// </summary>
        float Weight { get; }
    }
}

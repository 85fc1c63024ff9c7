/*
 * Exception that carries the AssetId that could not be resolved alongside its message.
 */
using System;

namespace Scope.BundleLoader
{
    public class AssetNotFoundException : Exception
    {
        public AssetId AssetId { get; }

        public AssetNotFoundException(AssetId id, string message) : base(message)
        {
            AssetId = id;
        }
    }
}

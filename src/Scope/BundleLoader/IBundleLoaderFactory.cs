/*
 * Creates a shared-disposable bundle loader for a publish version and bundle reader, and accepts
 * serializer overrides.
 */
using UnityEngine.Networking;

namespace Scope.BundleLoader
{
	public interface IBundleLoaderFactory
	{
		SharedDisposable<IBundleLoader> Create(Version projectPublishVersion, IBundleReader bundleReader);
		void RegisterSerializerOverride(IUnityComponentSerializerOverride serializerOverride);
	}
}

/*
 * Builds the IScopeSDK instance from deserialized sequence data.
 */
namespace Scope.BundleLoader
{
	public interface IScopeSDKBuilder
	{
		IScopeSDK Build(SequenceExtensionData sequenceData);
	}
}

/*
 * Reports whether the SDK's current AR platform type is Authoring.
 */
namespace Scope {
    public class AuthoringInformation : IAuthoringInformation {
        public bool IsAuthoring() {
            return ScopeSDK.ARPlatform.PlatformType == ARType.Authoring;
        }
    }
}

/*
 * Settable inner and outer cone angles of a spot light.
 */
namespace Scope.BundleLoader
{
	public interface IKHRSpotLightProperties
	{
		public float InnerConeAngle { get; set; }
		public float OuterConeAngle { get; set; }
	}
}

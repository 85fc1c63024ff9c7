/*
 * Two modes: Standalone or Device.
 */
namespace Scope
{
	public enum Modality
	{
		Standalone,
		Device,
	}
}

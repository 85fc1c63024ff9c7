/*
 * Contract for any type that exposes an InitPoseAdjustment value.
 */
namespace Scope
{
    public interface IInitPoseAdjustmentProvider
    {
        InitPoseAdjustment InitPoseAdjustment { get; }
    }
}

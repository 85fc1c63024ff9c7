/*
 * Settings contract for annotations and tools: a HasSettings flag plus accessors that present the
 * object as scalable, preset-colorable or preset-thickness-adjustable. Each of these views exposes
 * one settable property.
 */
namespace Scope.Core
{
    /// <summary>
    /// Settings exposed by each Scope annotation
    /// </summary>
    
    public interface IAnnotationSettings
    {
        bool HasSettings { get; }
        IScalable AsIScalable();
        IPresetColorable AsIPresetColorable();
        IPresetThicknessAdjustable AsIPresetThicknessAdjustable();
    }
    
    public interface IScalable
    {
        float ScaleAmount { get; set; }
    }

    public interface IPresetThicknessAdjustable
    {
        PresetThickness Thickness { get; set; }
    }

    public interface IPresetColorable
    {
        PresetColor Color { get; set; }
    }
}

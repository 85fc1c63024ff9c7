/*
 * Trackable contract with a settable texture, init pose and parameter strings, extended tracking
 * flag and advanced model tracking options.
 */
using UnityEngine;

namespace Scope 
{
    public interface ICreate1ModelTrackable : IScopeTrackable
    {
        bool ExtendedTracking { get; set; }
        Texture Texture { get; set; }
        string InitPose { get; set; }
        string VLParameters { get; set; }
        ScopeModelTrackableAdvancedOptions AdvancedModelTrackingOptions { get; set; }
    }
}

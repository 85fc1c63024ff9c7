/*
 * Image trackable contract; Width has no setter, unlike Height, Texture and ExtendedTracking.
 */
using UnityEngine;

namespace Scope
{
    public interface IScopeImageTrackable : IScopeTrackable
    {
        Texture Texture { get; set; }
        float Height { get; set; }
        float Width { get; }
        bool ExtendedTracking { get; set; }
    }
}

/*
 * Tracking debug service: toggles the debug renderer and reports whether debug mode is supported.
 * It holds the active tracker settings and a flag that forces the outline guide hidden, and raises
 * events for support and settings changes, new tracking results, and debug frames as Texture2D.
 */
using System;
using UnityEngine;

namespace TelroLin.Core
{
    public interface ITrackingDebugger : Scope.Core.IService
    {
        void SetDebugRendererEnabled(bool enabled);
        
        event EventHandler<bool> IsDebugModeSupportedChanged;
        bool IsDebugModeSupported { get; }

        TrackerSettings ActiveDebugSettings { get; set; }
        event EventHandler<TrackerSettings> OnActiveDebugSettingsChanged;

        event EventHandler<TrackingResult> OnNewTrackingResult;
        event EventHandler<Texture2D> OnNewDebugFrame;
        
        bool IsOutlineGuideForceHidden { get; set; }
    }
}

/*
 * An ITrackingDebugger for setups without tracking debug support. IsDebugModeSupported is always
 * false, SetDebugRendererEnabled does nothing, and the other properties only hold what callers
 * assign.
 */
using System;
using Scope.Core;
using UnityEngine;

namespace TelroLin.Core
{
    public class UnsupportedTrackingDebugImageProducer : ServiceBase, ITrackingDebugger
    {
        public bool IsDebugModeSupported => false;

        public event EventHandler<bool> IsDebugModeSupportedChanged;
        public event EventHandler<TrackerSettings> OnActiveDebugSettingsChanged;
        public event EventHandler<TrackingResult> OnNewTrackingResult;
        public event EventHandler<Texture2D> OnNewDebugFrame;

        public bool DebugMode { get; set; }

        public bool IsOutlineGuideForceHidden { get; set; }
        public void SetDebugRendererEnabled(bool enable) { }

        public TrackerSettings ActiveDebugSettings { get; set; }
    }
}

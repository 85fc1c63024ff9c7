/*
 * A mutable set of tracker debug options and thresholds with no defaults or range checks, used as
 * ITrackingDebugger's active debug settings.
 */
namespace TelroLin.Core
{
    public class TrackerSettings
    {
        public bool DebugMode { get; set; }
        
        public bool LineModelDebug { get; set; }
        
        public float InitialInlierRatio { get; set; }
        
        public float TrackedInlierRatio { get; set; }

        public float NormalThreshold { get; set; }
        
        public float LaplaceThreshold { get; set; }
        
        public string TrackerName { get; set; }
    }
}

/*
 * A mutable snapshot of one tracking update: its state, inlier ratio and auto-init progress, with
 * no ranges enforced.
 */
namespace TelroLin.Core
{
    public class TrackingResult
    {
        public enum TrackingState
        {
            Tracked,
            Critical,
            SlamOnly,
            NotTracked,
            Restarting,
            LoadingAutoInit
        }
        
        public float AutoInitProgress { get; set; }
        
        public float InlierRatio { get; set; }
        
        public TrackingState State { get; set; }
    }
}

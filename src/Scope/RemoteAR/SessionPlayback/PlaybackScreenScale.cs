/*
 * Screen scale provider for playback that always reports a factor of 1.
 */
using Scope.RemoteAR.UI;

namespace Scope.RemoteAR.SessionPlayback
{
    public class PlaybackScreenScale : IScreenScaleFactor
    {
        public float GetScaleFactor()
        {
            return 1;
        }
    }
}

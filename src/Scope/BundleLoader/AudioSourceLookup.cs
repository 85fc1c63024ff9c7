/*
 * Maps glTF node indexes to their audio playback controllers, one controller per node.
 */
using System.Collections.Generic;

namespace Scope.BundleLoader
{
    public class AudioSourceLookup : IAudioSourceLookup
    {
        private readonly Dictionary<int, IAudioPlaybackController> lookup = new Dictionary<int, IAudioPlaybackController>();
        
        public bool TryGetAudioSourceForNode(int nodeIndex, out IAudioPlaybackController audioSource)
        {
            return lookup.TryGetValue(nodeIndex, out audioSource);
        }
        
        public void Add(int nodeIndex, IAudioPlaybackController audioSource)
        {
            // Dictionary.Add throws ArgumentException for a node index that is already present, so
            // adding a controller for the same node again requires Clear first.
            lookup.Add(nodeIndex, audioSource);
        }

        public void Clear()
        {
            lookup.Clear();
        }
    }
}

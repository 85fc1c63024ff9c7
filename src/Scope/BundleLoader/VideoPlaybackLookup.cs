/*
 * Maps glTF node indices to their video playback controllers; the factory fills it and callers
 * query it by node. Each index holds at most one controller, because adding an index already
 * present throws ArgumentException from Dictionary.Add. Clear empties every entry so the lookup
 * can be refilled.
 */
using System.Collections.Generic;
using Scope.Core;

namespace Scope.BundleLoader
{
    public class VideoPlaybackLookup : IVideoPlaybackLookup
    {
        private readonly Dictionary<int, IVideoPlaybackController> videoControllerLookup = new Dictionary<int, IVideoPlaybackController>();

        public bool Contains(int nodeIndex)
        {
            return videoControllerLookup.ContainsKey(nodeIndex);
        }

        public bool TryGetVideoControllerForNode(int nodeIndex, out IVideoPlaybackController videoController)
        {
            return videoControllerLookup.TryGetValue(nodeIndex, out videoController);
        }

        public void AddVideoControllerForNode(int nodeIndex, IVideoPlaybackController videoController)
        {
            videoControllerLookup.Add(nodeIndex, videoController);
        }

        public void Clear()
        {
            videoControllerLookup.Clear();
        }
    }
}

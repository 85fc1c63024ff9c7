/*
 * Maps glTF node indices to built audio playback controllers, with a Try-pattern lookup and reset.
 */
namespace Scope.BundleLoader
{
    public interface IAudioSourceLookup
    {
        bool TryGetAudioSourceForNode(int nodeIndex, out IAudioPlaybackController audioSource);
        void Add(int nodeIndex, IAudioPlaybackController audioSource);
        void Clear();
    }
}

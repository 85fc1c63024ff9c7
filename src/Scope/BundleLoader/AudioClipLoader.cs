/*
 * Loads audio clips for asset ids from the bundle directory through a file URL and caches each
 * loaded clip in the scenario media cache, so repeat requests for an id return the same clip.
 * Invalid ids yield null. Failures, from a missing or ambiguous file to an unsupported extension,
 * are logged and also yield null instead of throwing.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace Scope.BundleLoader
{
    public class AudioClipLoader : AssetLoader<AudioClip>, IAudioClipLoader
    {
        private readonly IScenarioMediaCache scenarioMediaCache;
        
        public AudioClipLoader(IBundleDirectoryProvider bundleDirectoryProvider, IFileSystem fileSystem, IScenarioMediaCache scenarioMediaCache) : base(bundleDirectoryProvider, fileSystem)
        {
            this.scenarioMediaCache = scenarioMediaCache ?? throw new ArgumentNullException(nameof(scenarioMediaCache));
        }

        public override async Task<AudioClip> LoadAssetAsync(AssetId id)
        {
            if (!id.Valid)
            {
                return null;
            }
            
            // A cache hit skips the file search entirely.
            if (scenarioMediaCache.AudioClipLookup.TryGetValue(id, out var cachedAudioClip))
            {
                return cachedAudioClip;
            }

            try
            {
                var path = GetPath(id);

                var audioClip = await LoadAudioClipFromPathAsync(path);

                // Only successful loads are cached, so a failed id is searched for and loaded
                // again on the next request.
                if (audioClip != null)
                {
                    scenarioMediaCache.AudioClipLookup.Add(id, audioClip);
                }

                return audioClip;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return null;
            }
        }
        
        private Task<AudioClip> LoadAudioClipFromPathAsync(string path)
        {
            // need prefix to look through directory
            path = "file:///" + path;

            // The extension is taken from the URL, and the switch below compares it
            // case-sensitively: song.MP3 throws NotSupportedException, which LoadAssetAsync logs
            // and turns into null.
            var extension = Path.GetExtension(path);
            var audioType = GetAudioType(extension);
            
            var www = UnityWebRequestMultimedia.GetAudioClip(path, audioType);
            var operation = www.SendWebRequest();
            // Polls the request until it finishes, so the returned task is already complete and
            // the caller's await does not yield here.
            while (!operation.isDone){}
            
            return Task.FromResult(DownloadHandlerAudioClip.GetContent(www));
        }

        private AudioType GetAudioType(string fileExtension)
        {
            switch (fileExtension)
            {
                case ".mp3":
                case ".mp2":
                    return AudioType.MPEG;

                case ".ogg":
                    return AudioType.OGGVORBIS;

                case ".wav":
                    return AudioType.WAV;

                case ".aiff":
                case ".aif":
                    return AudioType.AIFF;

                case ".mod":
                    return AudioType.MOD;

                case ".it":
                    return AudioType.IT;

                case ".s3m":
                    return AudioType.S3M;

                case ".xm":
                    return AudioType.XM;
            }

            throw new NotSupportedException($"Audio file format {fileExtension} not supported");
        }
    }
}

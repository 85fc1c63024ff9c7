/*
 * Drives a VideoPlayer on a selectable card: selecting toggles between play and pause, and the
 * visibility of the card's ScopeAsset decides whether the video runs. Awake records the player's
 * own play-on-awake setting, turns it off and stops the video, so playback starts only through
 * Activate when the asset is solid. Start points the player at the file in the import temporary
 * directory and routes audio through the AudioSource on the same object. Pause saves the frame so
 * reactivation can prepare the player and seek back to it.
 */
using UnityEngine;
using UnityEngine.Video;

namespace Scope
{
    [RequireComponent(typeof(VideoPlayer))]
    public class VideoCard : Selectable, IVideoCard
    {
        [SerializeField] public string FileName;
        [SerializeField] public AspectRatio AspectRatio;

        public bool PlayOnAwake { get; private set; }

        public VideoState CurrentState { get; private set; }

        private long pausedFrame;

        private ScopeAsset scopeAsset;
        private VideoPlayer player;

        public ScopeAsset ScopeAsset
        {
            get
            {
                if (scopeAsset == null)
                {
                    scopeAsset = GetComponent<ScopeAsset>();
                }

                return scopeAsset;
            }
        }

        public VideoPlayer Player
        {
            get
            {
                if (player == null)
                {
                    player = GetComponent<VideoPlayer>();
                }

                return player;
            }            
        }

        public override void OnSelected()
        {
            base.OnSelected();
            TogglePlayPause();
        }

        public override void OnSelectedNoCallback()
        {
            TogglePlayPause();
        }

        public void Awake()
        {
            var scopeVideoPlayer = Player;

            PlayOnAwake = scopeVideoPlayer.playOnAwake;
            scopeVideoPlayer.playOnAwake = false;
            Stop();

            ScopeAsset.OnVisibilityChange += OnVisibilityChanged;
        }

        public void Start()
        {
            var scopeVideoPlayer = Player;

            scopeVideoPlayer.url = ImportTemporaryDirectoryManager.GetTemporaryFilePath(FileName);

            scopeVideoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
            scopeVideoPlayer.controlledAudioTrackCount = 1;
            scopeVideoPlayer.SetTargetAudioSource(0, GetComponent<AudioSource>());
        }

        public void OnDestroy()
        {
            ScopeAsset.OnVisibilityChange -= OnVisibilityChanged;
        }

        public void OnEnable()
        {
            // Uses the field filled when Awake went through Player; Unity runs Awake before the
            // first OnEnable.
            player.Prepare();
            OnVisibilityChanged(ScopeAsset.Visibility);
        }

        public void OnDisable()
        {
            Deactivate();
        }

        private void OnVisibilityChanged(Visibility visibility)
        {
            // Any visibility other than Solid stops the player but leaves CurrentState unchanged,
            // so a card that was paused can later be restored to its frame.
            if (visibility == Visibility.Solid)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }

        public void ToggleActive()
        {
            // Disabling and then enabling runs OnDisable and OnEnable, which stops the player,
            // prepares it again and reapplies the current visibility.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        private void TogglePlayPause()
        {
            if (CurrentState == VideoState.Playing)
            {
                Pause();
            }
            else
            {
                Play();
            }
        }

        private void Activate()
        {
            // Only cards whose player was set to play on awake start by themselves; the others
            // wait for a selection.
            if (PlayOnAwake)
            {
                // A card that was paused before being hidden is prepared and returned to its saved
                // frame instead of starting playback.
                if (CurrentState == VideoState.Paused)
                {
                    Player.prepareCompleted += OnPrepareForPauseCompleted;
                    Player.Prepare();
                }
                else
                {
                    Play();
                }
            }
        }

        private void OnPrepareForPauseCompleted(VideoPlayer source)
        {
            Player.prepareCompleted -= OnPrepareForPauseCompleted;

            // Playing, seeking and pausing shows the saved frame while staying paused; a card
            // paused at frame 120 comes back showing frame 120.
            if (Player.frame != pausedFrame)
            {
                Player.Play();
                Player.frame = pausedFrame;
                Player.Pause();
            }
        }

        private void Deactivate()
        {
            Player.Stop();
        }

        public void Play()
        {
            Player.Play();
            CurrentState = VideoState.Playing;
        }
        
        public void Pause()
        {
            pausedFrame = Player.frame;
            Player.Pause();
            CurrentState = VideoState.Paused;
        }

        public void Stop()
        {
            Player.Stop();
            CurrentState = VideoState.Stopped;
        }

        public static VideoCard CreateFromResources()
        {
            var template = Resources.Load<VideoCard>("VideoPanel");

            var videoPlayer = Instantiate(template);
            videoPlayer.name = "Video Panel";

            return videoPlayer;
        }
    }
}

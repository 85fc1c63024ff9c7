/*
 * Declares controls for session playback: play, pause, seek through PlayTime, readiness, and a
 * video texture, each with change events.
 */
using System;
using UnityEngine;

public interface ISessionPlaybackControl
{
    event EventHandler IsPlayingChanged;
    event EventHandler PlayTimeChanged;
    event EventHandler IsReadyChanged;

    void Play();
    void Pause();

    float PlayTime { get; set; }
    float Duration { get; }
    bool IsPlaying { get; }
    bool IsReady { get; }

    Texture VideoTexture { get; }
}

using UnityEngine;

namespace Scope.Core
{
  /// <summary>
  /// New effect types need a clip registered before they can play.
  /// </summary>
  public enum SoundEffectType
  {
    CameraSnap,
    BarcodeBeep,
    SetPosition,
    NudgeToggle,
    ForceViewChecklist,
    MustRespondChecklist,
    QuizAnswerCorrect,
    QuizAnswerIncorrect
  }

  /// <summary>
  /// Provides a way to play sound effects throughout the project without
  /// being tied to a specific implementation of how they are played back.
  /// </summary>
  public interface ISoundEffectService : IService
  {
    /// <summary>
    /// Use this API to register a SoundEffect by its type and associated AudioClip.
    /// </summary>
    void RegisterSoundEffect(SoundEffectType effectType, AudioClip clip);

    /// <summary>
    /// Plays the AudioClip associated with the supplied SoundEffect type.
    /// </summary>
    void PlaySoundEffect(SoundEffectType effectType);
  }
}

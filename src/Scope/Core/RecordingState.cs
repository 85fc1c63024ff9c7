/*
 * Recording states: not recording, recording, or pending.
 */
namespace Scope.Core
{
  public enum RecordingState
  {
    NOTRECORDING,
    RECORDING,
    PENDING
  }
}

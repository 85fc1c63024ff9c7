/*
 * Media and log stream kinds: video, audio in and out, and logs.
 */
using UnityEngine;

namespace Scope.Core
{
  public enum StreamType
  {
    VIDEO,
    VIDEOLOG,
    AUDIOIN,
    AUDIOOUT,
    ANNOTATIONLOG
  }
}

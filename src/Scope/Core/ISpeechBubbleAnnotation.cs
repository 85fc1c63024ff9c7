/*
 * Deletable speech bubble annotation with editable position, text, username and minimized state;
 * CanEdit and Color are read-only, and property changes are notified.
 */
using System.ComponentModel;
using UnityEngine;

namespace Scope.Core
{
  public interface ISpeechBubbleAnnotation : IAnnotation, INotifyPropertyChanged, Scope.RemoteAR.IDeletableAnnotation
  {
    Vector3 LocalPosition { get; set; }
    bool Minimized { get; set; }
    string Text { get; set; }
    string Username { get; set; }
    bool CanEdit { get; }
    Color Color { get; }
  }
}

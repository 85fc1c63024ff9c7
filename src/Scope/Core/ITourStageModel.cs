/*
 * One tour screen: title, sprite, action label, whether it can exit, and an optional next stage.
 */
using UnityEngine;

namespace Scope.Core
{
  public interface ITourStageModel
  {
    string Title { get; }
    Sprite Content { get; }
    string PrimaryActionLabel { get; }
    bool CanExit { get; }
    TourStage? NextStage { get; }
  }
}

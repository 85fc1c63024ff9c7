/*
 * A workspace image: its texture, numeric id and the UV rectangle to show.
 */
using UnityEngine;

namespace Scope.Core
{
  public interface IWorkspaceImageSnapshot
  {
    Texture      ImageTexture { get; }
    long         ID           { get; }
    Rect         UVRect       { get; }
  }
}

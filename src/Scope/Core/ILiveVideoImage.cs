/*
 * A live video frame as a texture and a material, with a UV rect, an aspect ratio and an event for
 * when the image changes.
 */
using System;
using UnityEngine;

namespace Scope.Core
{
    public interface ILiveVideoImage : IService
    {
        event Action ImageChanged;

        Texture ImageTexture { get; }
        Material ImageMaterial { get; }
        Rect UVRect { get; }
        float AspectRatio { get; }
    }
}

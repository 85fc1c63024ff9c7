/*
 * Exposes the precision image texture and its timestamp.
 */
using UnityEngine;

namespace Scope.Core
{
    public interface IPrecisionImageProvider : IService
    {
        Texture2D PrecisionImage { get; }
        long PrecisionTimestamp { get; }
    }
}

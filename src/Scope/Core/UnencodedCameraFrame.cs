/*
 * A raw camera frame: a pooled BGRA32 pixel buffer with its size and timestamp, projection and
 * world transform matrices that are valid only when their flags are set, and five double
 * coefficients k1, k2, k3, p1 and p2.
 */
using UnityEngine;

namespace Scope.Core
{
    public class UnencodedCameraFrame
    {
        public VideoPooledByteArray bgra32buffer;
        public uint width;
        public uint height;
        public long timestamp;

        public bool hasProjectionMatix = false;
        public Matrix4x4 projectionMatrix;

        public double k1;
        public double k2;
        public double k3;
        public double p1;
        public double p2;

        public bool hasWorldTransformMatrix = false;
        public Matrix4x4 worldTransformMatix;
    }
}

/*
 * Holds the camera state captured for one frame: time, pose, projection and image texture
 * coordinates. A frame record adds that frame's annotation events, and precision data adds its
 * pixels as a string.
 */
using System.Collections.Generic;
using Scope.RemoteAR;
using UnityEngine;

namespace Scope.RemoteAR
{
    public abstract class WorkSpaceData
    {
        public float Timestamp;
        public Vector3 Position;
        public Quaternion Rotation;
        public Matrix4x4 ProjectionMatrix;
        public QuadTexcoords ImageTexCords;
    }

    public class FrameRecord : WorkSpaceData
    {
        public System.Collections.Generic.IEnumerable<RecorderEvent> Events = new List<RecorderEvent>();
    }

    public class PrecisionFrameData : WorkSpaceData
    {
        public string Pixels;
    }

}

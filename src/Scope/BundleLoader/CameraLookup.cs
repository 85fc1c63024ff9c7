/*
 * Maps cameras by the integer inside a CameraId, so separate CameraId instances with the same
 * number share one entry. Add overwrites an existing entry instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class CameraLookup : ICameraLookup
    {
        private readonly Dictionary<int, Camera> cameras = new Dictionary<int, Camera>();

        public void Add(CameraId id, Camera camera)
        {
            cameras[id.Id] = camera;
        }

        public void Remove(CameraId id)
        {
            cameras.Remove(id.Id);
        }

        public bool TryGetValue(CameraId id, out Camera camera)
        {
            return cameras.TryGetValue(id.Id, out camera);
        }

        public void Clear()
        {
            cameras.Clear();
        }
    }
}

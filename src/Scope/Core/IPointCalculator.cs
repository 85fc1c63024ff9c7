/*
 * Ray-to-point queries with start and stop calls. Each query reports through an out flag whether a
 * point was found.
 */
using UnityEngine;

namespace Scope.Core
{
    public interface IPointCalculator
    {
        bool Start();
        Vector3 GetDragPoint(Ray ray, out bool found);
        void Stop();
        Vector3 GetPoint(Ray ray, out bool found);
        Vector3 GetClosestPoint(Ray ray, out bool found);
    }
}

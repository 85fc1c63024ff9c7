using Scope;
using UnityEngine;

namespace Scope
{
    /// <summary>
    /// This interface defines behavior for converting the provided Vector3 in content space
    /// to world space coordinates.
    /// </summary>
    public interface IContentSpaceConverter
    {
        /// <summary>Converts the provided content space coordinates to world coordinates</summary>
        /// <param name="position">Coordinate in content space</param>
        Vector3 ContentToWorld(Vector3 position);
        (Vector3 position, Quaternion rotation) ContentToWorld(Vector3 position, Quaternion rotation);
        
        /// <summary>Converts the provided world coordinates to content space coordinates</summary>
        /// <param name="position">Coordinate in world space</param>
        /// <param name="rotation">Rotation in world space</param>
        /// <returns>Position and rotation in content space</returns>
        (Vector3 position, Quaternion rotation) WorldToContent(Vector3 position, Quaternion rotation);
    }
}

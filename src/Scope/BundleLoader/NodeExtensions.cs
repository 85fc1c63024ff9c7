/*
 * Lazily lists the mesh indices of a glTF node and all its descendants, depth first, with a node's
 * own mesh before its children's.
 */
using System.Collections.Generic;
using GLTF.Schema;

namespace Scope.BundleLoader
{
    public static class NodeExtensions
    {
        public static IEnumerable<int> GetAllMeshIndicesInNodeHierarchy(this Node node)
        {
            if (node.Mesh != null)
            {
                yield return node.Mesh.Id;
            }

            if (node.Children != null)
            {
                foreach (var childNode in node.Children)
                {
                    // Null child references are skipped; a mesh used by several nodes is yielded
                    // once per node.
                    if (childNode.Value != null)
                    {
                        foreach (var mesh in GetAllMeshIndicesInNodeHierarchy(childNode.Value))
                        {
                            yield return mesh;
                        }
                    }
                }
            }
        }
    }
}

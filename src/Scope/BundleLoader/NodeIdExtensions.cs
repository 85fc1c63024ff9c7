/*
 * Lazily lists the ids of a node reference and its descendants, depth first, parent before
 * children.
 */
using System.Collections.Generic;
using GLTF.Schema;

namespace Scope.BundleLoader
{
    public static class NodeIdExtensions
    {
        public static IEnumerable<int> GetAllNodesInNodeHierarchy(this NodeId node)
        {
            // Yielded even when Value is null, in which case no children follow.
            yield return node.Id;

            if (node.Value != null && node.Value.Children != null)
            {
                foreach (var childNode in node.Value.Children)
                {
                    foreach (var childId in GetAllNodesInNodeHierarchy(childNode))
                    {
                        yield return childId;
                    }
                }
            }
        }
    }
}

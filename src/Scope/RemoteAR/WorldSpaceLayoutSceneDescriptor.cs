/*
 * Names the scene that holds the world-space main UI container.
 */
using UnityEngine;

namespace Scope.RemoteAR
{
    public class WorldSpaceLayoutSceneDescriptor : ILayoutSceneDescriptor
    {
        public string SceneName => "WorldSpaceMainUIContainerScene";
    }
}

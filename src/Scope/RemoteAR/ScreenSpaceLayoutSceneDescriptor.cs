/*
 * Names the scene that holds the screen-space main UI container.
 */
using UnityEngine;

namespace Scope.RemoteAR
{
    public class ScreenSpaceLayoutSceneDescriptor : ILayoutSceneDescriptor
    {
        public string SceneName => "ScreenSpaceMainUIContainerScene";
    }
}

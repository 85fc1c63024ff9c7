/*
 * Switches which loaded glTF scene root is shown. SetSceneActive looks up the root object for a
 * scene index, hides the root it activated previously and shows the new one. It throws
 * FailedToSetGLTFSceneException when no root is loaded for that index.
 */
using System;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class FailedToSetGLTFSceneException : Exception
    {
        public FailedToSetGLTFSceneException(string message) : base(message)
        {
        }

        public FailedToSetGLTFSceneException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class ActiveGLTFSceneManager : IActiveGLTFSceneManager
    {

        private readonly ISceneRootObjectLookup sceneRootObjectLookup;
        
        /// <summary>
        /// The root last activated here; it is null until the first successful call, so the first
        /// switch has nothing to hide.
        /// </summary>
        private GameObject activeScene;

        public ActiveGLTFSceneManager(ISceneRootObjectLookup sceneRootObjectLookup)
        {
            this.sceneRootObjectLookup = sceneRootObjectLookup ?? throw new ArgumentNullException(nameof(sceneRootObjectLookup));
        }
        
        public void SetSceneActive(int sceneIndex)
        {
            if (sceneRootObjectLookup.TryGetSceneRootObject(sceneIndex, out var sceneObject))
            {
                Debug.Log($"{nameof(ActiveGLTFSceneManager)} Setting Active Scene to {sceneIndex}");
                // Selecting the current index again deactivates and then reactivates the same
                // object, which leaves it active.
                if (activeScene != null)
                {
                    activeScene.SetActive(false);
                }
                activeScene = sceneObject;
                activeScene.SetActive(true);
            }
            else
            {
                // On failure the previously active scene stays shown and activeScene is unchanged.
                throw new FailedToSetGLTFSceneException($"Failed to set scene {sceneIndex} active -- there was no loaded scene root object to activate");
            }
        }
    }
}

/*
 * Finds the interactive-mode camera for a step and records its pose. BuildAsync maps the step to a
 * glTF scene through the step lookup. It then searches that scene's node trees depth first for the
 * first node whose camera id is flagged interactive in the extras dictionary. An existing Unity
 * camera for that id is reused from the camera lookup, otherwise the camera builder creates one.
 * Either way, its world position and rotation are stored under the step id. A step with no scene,
 * or a scene with no flagged camera, leaves every lookup untouched.
 */
using GLTF.Schema;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{

    public class InteractiveModeCameraBuilder : IInteractiveModeCameraBuilder
    {
        private readonly IStepLookup stepLookup;
        private readonly ICameraLookup cameraLookup;
        private readonly IInteractiveModeCameraLookup interactiveModeCameraLookup;
        private readonly ICameraBuilder cameraBuilder;

        public InteractiveModeCameraBuilder(
            IStepLookup stepLookup,
            ICameraLookup cameraLookup,
            IInteractiveModeCameraLookup interactiveModeCameraLookup,
            ICameraBuilder cameraBuilder)
        {
            this.stepLookup = stepLookup ?? throw new ArgumentNullException(nameof(stepLookup));
            this.cameraLookup = cameraLookup ?? throw new ArgumentNullException(nameof(cameraLookup));
            this.interactiveModeCameraLookup = interactiveModeCameraLookup ?? throw new ArgumentNullException(nameof(interactiveModeCameraLookup));
            this.cameraBuilder = cameraBuilder ?? throw new ArgumentNullException(nameof(cameraBuilder));
        }

        public async Task BuildAsync(GLTFRoot root, int stepId, Dictionary<int, ICreate2CameraExtras> idToExtras)
        {
            GLTF.Schema.CameraId camId;
            NodeId nodeId;

            (camId, nodeId) = FindInteractiveModeCameraFromStepID(root, stepId, idToExtras);
            // A null camera id is the search's not-found signal; a hit always carries its node
            // alongside.
            if (camId != null)
            {
                // The glTF id is converted to the loader's own CameraId with the same integer, so
                // a camera built earlier is reused rather than built twice.
                if (cameraLookup.TryGetValue(new CameraId(camId.Id), out Camera camera))
                {
                    RegisterInteractiveModeCamera(stepId, camera);
                }
                else
                {
                    // Building needs the owning node's index as well as the camera definition,
                    // which is why the search returns both.
                    camera = await cameraBuilder.BuildAsync(nodeId.Id, camId.Value, new CameraId(camId.Id));
                    RegisterInteractiveModeCamera(stepId, camera);
                }
            }
        }

        private void RegisterInteractiveModeCamera(int stepId, Camera camera)
        {
            // Only a snapshot of the world pose at this moment is stored; later moves of the
            // camera do not update the entry.
            InteractiveModeCameraData camData = new InteractiveModeCameraData
            {
                position = camera.transform.position,
                rotation = camera.transform.rotation
            };

            interactiveModeCameraLookup.Add(stepId, camData);

        }

        private bool IsInteractiveModeCamera(GLTF.Schema.CameraId camId, Dictionary<int, ICreate2CameraExtras> idToExtras)
        {

            if (camId == null)
            {
                return false;
            }

            // A camera with no entry in the extras dictionary counts as not interactive.
            if (idToExtras.TryGetValue(camId.Id, out ICreate2CameraExtras info))
            {
                return info.IsInteractiveModeCamera;
            }

            return false;
        }

        private (GLTF.Schema.CameraId, NodeId) FindInteractiveModeCameraFromStepID(GLTFRoot root, int stepId, Dictionary<int, ICreate2CameraExtras> idToExtras)
        {
            if (stepLookup.TryGetSceneIdForStep(stepId, out int id))
            {
                GLTFScene scene = root.Scenes[id];
                return FindInteractiveModeCameraFromScene(scene, idToExtras);
            }

            return (null, null);
        }

        private (GLTF.Schema.CameraId, NodeId) FindInteractiveModeCameraFromScene(GLTFScene scene, Dictionary<int, ICreate2CameraExtras> idToExtras)
        {
            // Root nodes are tried in order, so with several flagged cameras the first one reached
            // wins.
            for (int i = 0; i < scene.Nodes.Count; ++i)
            {
                (GLTF.Schema.CameraId, NodeId) result = FindInteractiveModeCameraFromNode(scene.Nodes[i], idToExtras);

                GLTF.Schema.CameraId camId = result.Item1;

                if (camId != null)
                {
                    return result;
                }
            }

            return (null, null);
        }

        private (GLTF.Schema.CameraId, NodeId) FindInteractiveModeCameraFromNode(NodeId n, Dictionary<int, ICreate2CameraExtras> idToExtras)
        {
            GLTF.Schema.CameraId camId = n.Value.Camera;
            NodeId nodeId = n;

            // The node's own camera is checked before its children, which makes the search
            // pre-order.
            if (IsInteractiveModeCamera(camId, idToExtras))
            {
                return (camId, nodeId);
            }

            if (n.Value.Children != null)
            {
                for (int i = 0; i < n.Value.Children.Count; ++i)
                {
                    (GLTF.Schema.CameraId, NodeId) result = FindInteractiveModeCameraFromNode(n.Value.Children[i], idToExtras);

                    camId = result.Item1;
                    nodeId = result.Item2;

                    if (camId != null && nodeId != null)
                    {
                        return result;
                    }
                }
            }

            return (null, null);
        }
    }

}

/*
 * Builds video playback for glTF scene nodes whose meshes use a given video material. For each
 * matching node it creates a child object holding a VideoPlayer and an AudioSource, and wraps them
 * in a VideoPlaybackController. It records that controller in the shared lookup by node index,
 * then attaches a selectable component and a collider to the node and registers it with the step
 * registry. Asset-not-found and node-reference failures during this work are rethrown as
 * FailedToBuildVideoControllerException.
 */
using System.Threading.Tasks;
using Scope.Core;
using UnityEngine;
using UnityEngine.Video;
using GLTF.Schema;
using System.Collections.Generic;

namespace Scope.BundleLoader
{
    public class VideoPlaybackControllerFactory : IVideoPlaybackControllerFactory
    {
        /// <summary>
        /// Passed to every controller, so all videos built by this factory share the same
        /// vertical-flip setting.
        /// </summary>
        private readonly bool videoMeshRequiresUVFlip;
        private readonly IGLTFSceneImportContext context;
        private readonly IAssetFilePathProvider assetFilePathProvider;
        private readonly IVideoPlaybackLookup videoPlaybackLookup;

        public VideoPlaybackControllerFactory(bool videoMeshRequiresUVFlip, 
            IGLTFSceneImportContext context, 
            IAssetFilePathProvider assetFilePathProvider, 
            IVideoPlaybackLookup videoPlaybackLookup)
        {
            this.videoMeshRequiresUVFlip = videoMeshRequiresUVFlip;
            this.context = context ?? throw new System.ArgumentNullException(nameof(context));
            this.assetFilePathProvider = assetFilePathProvider ?? throw new System.ArgumentNullException(nameof(assetFilePathProvider));
            this.videoPlaybackLookup = videoPlaybackLookup ?? throw new System.ArgumentNullException(nameof(videoPlaybackLookup));
        }

        /// <summary>
        /// Creates one controller and one selectable for each listed node that has a primitive
        /// using this material. A node with several matching primitives is added to the lookup once.
        /// </summary>
        public async Task BuildVideoControllerForMaterial(IMaterialExtras materialProperties, IEnumerable<int> sceneNodes, IScopeSDK scopeSDK, IStepSelectableRegistry stepSelectableRegistry)
        {
            // An invalid asset reference fails before any loading, and this exception is thrown
            // directly rather than from inside the try.
            if(!materialProperties.VideoAsset.Valid)
            {
                throw new FailedToBuildVideoControllerException("Material has invalid asset reference");
            }

            try
            {
                // The video is resolved to a file path once, and every node's player uses that
                // path.
                var videoAbsoluteFilePath = await assetFilePathProvider.LoadAssetAsync(materialProperties.VideoAsset);

                // The material is also fetched once, so all controllers created in this call
                // target the same Material instance.
                var material = await context.GetMaterialForIndexAsync(materialProperties.MaterialIndex);
                foreach(var node in sceneNodes)
                {
                    // Nodes without a mesh, or whose mesh reference has no value, are skipped
                    // without error.
                    var meshId = context.GetRoot().Nodes[node].Mesh;
                    if(meshId != null && meshId.Value != null)
                    {
                        foreach(var primitive in meshId.Value.Primitives)
                        {
                            // Primitives with no material never match.
                            if(primitive.Material != null && primitive.Material.Id == materialProperties.MaterialIndex)
                            {
                                var nodeTransform = context.GetTransformForIndex(node);
                                var videoController = Create(nodeTransform, videoAbsoluteFilePath, material, scopeSDK);                            
                                // The lookup uses Dictionary.Add. A node index that appears twice
                                // in sceneNodes, or that already has a controller from an earlier
                                // call, therefore throws an ArgumentException that the catches
                                // below do not wrap.
                                videoPlaybackLookup.AddVideoControllerForNode(node, videoController);

                                var selectable = BuildSelectable(node, videoController);
                                stepSelectableRegistry.RegisterSelectableForNode(node, selectable);
                                break;
                            }
                        }
                    }
                }
            }
            catch(AssetNotFoundException ex)
            {
                // Only these two exception types are translated, and each original is kept as the
                // inner exception.
                throw new FailedToBuildVideoControllerException(ex.Message, ex);
            }
            catch(NodeReferenceException ex)
            {
                throw new FailedToBuildVideoControllerException(ex.Message, ex);                
            }
        }

        /// <summary>
        /// The controller object is parented under the node's transform and named after the
        /// material, so nodes sharing a material get children with the same name.
        /// </summary>
        private IVideoPlaybackController Create(Transform parent, string videoUrl, Material targetMaterial, IScopeSDK scopeSDK)
        {
            var videoControllerObject = new GameObject("VideoPlaybackController_" + targetMaterial.name);
            videoControllerObject.transform.SetParent(parent);

            var videoPlayer = videoControllerObject.AddComponent<VideoPlayer>();

            var audioSource = videoControllerObject.AddComponent<AudioSource>();

            // Playback waits for an explicit Play call instead of starting when the object
            // activates.
            videoPlayer.playOnAwake = false;
            videoPlayer.url = videoUrl;
            // Audio goes to the AudioSource as track 0, with exactly one controlled track, so the
            // controller's SetVolume governs this video's sound.
            videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
            const ushort trackIndex = 0;
            videoPlayer.controlledAudioTrackCount = 1;
            videoPlayer.SetTargetAudioSource(trackIndex, audioSource);
            return new VideoPlaybackController(videoPlayer, audioSource, targetMaterial, videoMeshRequiresUVFlip, scopeSDK);
        }

        /// <summary>
        /// A missing transform raises NodeReferenceException, which the caller turns into
        /// FailedToBuildVideoControllerException.
        /// </summary>
        private VideoPlaybackControllerSelectable BuildSelectable(int node, IVideoPlaybackController controller)
        {
            var nodeTransform = context.GetTransformForIndex(node);
            if(nodeTransform == null)
            {
                throw new NodeReferenceException($"Node index ({node}) is invalid");
            }
            var nodeGO = nodeTransform.gameObject;

            // A BoxCollider is added only when the node has no collider of any kind, so an
            // existing collider is kept.
            if(nodeGO.GetComponent<UnityEngine.Collider>() == null)
            {
                nodeGO.AddComponent<BoxCollider>();
            }

            // A new selectable component is added on each call, and it reaches the controller
            // through its Controller property.
            var controllerComponent = nodeGO.AddComponent<VideoPlaybackControllerSelectable>();
            controllerComponent.Controller = controller;
            return controllerComponent;
        }
    }
}

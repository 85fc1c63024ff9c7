/*
 * Creates Scope trackable components on new GameObjects from AR tracker data, choosing image, SLAM
 * or model tracking by tracker type. Each type builder does its own setup first and then calls
 * ApplyCommonProperties, which sets pose, name, ids and mode for all three types. Image textures,
 * model asset paths, cameras and ghost-guide transforms come from the injected loaders, the camera
 * lookup and the glTF import context. For that reason image and model builds are asynchronous,
 * while SLAM builds finish at once. Unsupported types and missing model data raise
 * InvalidTrackableException.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityGLTF;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Thrown for a tracker type that cannot be built, a model tracker without a valid asset, or an
    /// init-pose camera that can be neither found nor built.
    /// </summary>
    public class InvalidTrackableException : Exception
    {
        public InvalidTrackableException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Builds IScopeTrackables from their IARTrackerData.
    /// </summary>
    public class ScopeTrackableBuilder : DefaultTrackableBuilder, IScopeTrackableBuilder
    {
        private readonly ITextureLoader textureLoader;
        private readonly IAssetFilePathProvider assetFilePathProvider;
        private readonly IGLTFSceneImportContext context;
        private readonly ICameraLookup cameraLookup;
        private readonly ICameraBuilder cameraBuilder;

        public ScopeTrackableBuilder(
            ITextureLoader textureLoader,
            IAssetFilePathProvider assetFilePathProvider,
            IGLTFSceneImportContext context,
            ICameraLookup cameraLookup,
            ICameraBuilder cameraBuilder)
        {
            this.textureLoader = textureLoader ?? throw new ArgumentNullException(nameof(textureLoader));
            this.assetFilePathProvider = assetFilePathProvider ?? throw new ArgumentNullException(nameof(assetFilePathProvider));
            this.context = context ?? throw new ArgumentNullException(nameof(context));
            this.cameraLookup = cameraLookup ?? throw new ArgumentNullException(nameof(cameraLookup));
            this.cameraBuilder = cameraBuilder ?? throw new ArgumentNullException(nameof(cameraBuilder));
        }

        /// <summary>
        /// Any tracker type other than these three cases throws InvalidTrackableException. The SLAM
        /// case returns without awaiting because it loads nothing.
        /// </summary>
        public async Task<IScopeTrackable> Build(IARTrackerData trackerData)
        {
            switch (trackerData.Type)
            {
                case ARTracker.ARTrackerType.ImageTarget:
                    return await BuildScopeImageTrackable(trackerData);
                case ARTracker.ARTrackerType.Slam:
                    return BuildScopeSLAMTrackable(trackerData);
                case ARTracker.ARTrackerType.Model:
                    return await BuildModelTrackable(trackerData);
                default:
                    throw new InvalidTrackableException($"Cannot build Scope Trackable for Tracker Type {trackerData.Type}");
            }
        }

        /// <summary>
        /// Called last by each type builder. Position and rotation go through handedness
        /// conversion, and the rotation is then adjusted for the default orientation. ToModality
        /// throws NotImplementedException for a modality other than Device or Standalone, so such a
        /// tracker fails after its trackable component already exists.
        /// </summary>
        private void ApplyCommonProperties(AbstractScopeTrackable trackable, IARTrackerData trackerData)
        {
            // Do not re-center and flip y for Scope trackables. This will effectively skip our transform hook in
            // ARTrackerAssetHandler.CreateTrackerInScene that puts the center of mass as the transform position.
            trackable.Transform.rotation = AdjustRotationForDefaultThreeJSOrientation(trackerData.Rotation.ToUnityQuaternionConvertHandedness());
            trackable.Transform.position = trackerData.Translation.ToUnityVector3ConvertHandedness();
            trackable.Name = trackerData.Name;
            trackable.Id = trackerData.Id;
            trackable.Create2TrackerIndex = trackerData.Index;
            trackable.PrimaryAlignmentTarget = trackerData.IsDefault;
            trackable.Mode = trackerData.SerializableModality.ToModality();
        }

        private ScopeSLAMTrackable BuildScopeSLAMTrackable(IARTrackerData trackerData)
        {
            var trackableGo = new GameObject(trackerData.Name);
            var trackable = trackableGo.AddComponent<ScopeSLAMTrackable>();

            ApplyCommonProperties(trackable, trackerData);

            return trackable;
        }

        private async Task<ScopeImageTrackable> BuildScopeImageTrackable(IARTrackerData trackerData)
        {
            // The texture is loaded before the mesh is instantiated, so a failed load creates no
            // trackable object.
            var trackableImage = await GetImageAssetForImageTracker(trackerData);
            var trackable = InstantiateImageTrackableAsMesh(trackerData.Name);

            trackable.Texture = trackableImage;
            trackable.Height = trackerData.Size;

            ApplyCommonProperties(trackable, trackerData);

            return trackable;
        }

        private async Task<Create2ModelTrackable> BuildModelTrackable(IARTrackerData trackerData)
        {
            // Checked before any GameObject is created, so this rejection leaves nothing in the
            // scene.
            if (trackerData.ModelAssetId == null || !trackerData.ModelAssetId.Valid)
            {
                throw new InvalidTrackableException("Cannot build model trackable without a valid model asset");
            }

            var model = new GameObject(trackerData.Name);
            var modelTrackable = model.AddComponent<Create2ModelTrackable>();
            modelTrackable.AutoInit = trackerData.AutoInit;
            modelTrackable.ModelAssetPath = await assetFilePathProvider.LoadAssetAsync(trackerData.ModelAssetId);

            // Initial pose: either a camera or a pose in the parents coordinate system
            if (trackerData.InitPoseCameraId != null)
            {
                // An already built camera is reused from the lookup, and a new one is built only
                // on a miss. A null from either source throws, and a found camera's GameObject is
                // deactivated after assignment.
                if (!cameraLookup.TryGetValue(trackerData.InitPoseCameraId, out var initPoseCamera))
                {
                    initPoseCamera = await cameraBuilder.BuildAsync(trackerData.InitPoseCameraId);
                }
                modelTrackable.InitPoseCamera = initPoseCamera
                    ?? throw new InvalidTrackableException($"Failed to get Init Pose Camera for Camera Id {trackerData.InitPoseCameraId.Id}");
                modelTrackable.InitPoseCamera.gameObject.SetActive(false);
            }
            else
            {
                // Without a camera, the pose uses the Raw conversions, unlike the
                // handedness-converting ones in ApplyCommonProperties.
                modelTrackable.InitPoseOrientation = trackerData.InitPoseOrientation.ToUnityQuaternionRaw();
                modelTrackable.InitPoseTranslation = trackerData.InitPoseTranslation.ToUnityVector3Raw();
            }

            if (trackerData.GhostGuideNodeIndex != null)
            {
                // Ghost-guide failures are only logged. A null transform or any exception leaves
                // GhostGuide unset, and the trackable is still returned.
                try
                {
                    var ghostGuideTransform = await context.LoadTransformForIndexAsync(trackerData.GhostGuideNodeIndex.Value);
                    if (ghostGuideTransform == null)
                    {
                        Debug.LogError(
                            $"Failed to get ghost guide for ar tracker {trackerData.Name} at node {trackerData.GhostGuideNodeIndex.Value}");
                    }
                    else
                    {
                        ghostGuideTransform.gameObject.SetActive(false);
                        modelTrackable.GhostGuide = ghostGuideTransform.gameObject;
                    }
                }
                catch
                {
                    Debug.LogError($"Failed to get ghost guide for ar tracker {trackerData.Name} at node {trackerData.GhostGuideNodeIndex.Value}");
                }
            }
            else
            {
                // A missing ghost-guide index is logged as a warning, not an error.
                Debug.LogWarning("No ghost guide specified for ar tracker " + trackerData.Name);
            }

            // Options are copied field by field into a new object. When AdvancedOptions is null,
            // the trackable's AdvancedOptions is left untouched.
            if (trackerData.AdvancedOptions != null)
            {
                modelTrackable.AdvancedOptions = new ScopeModelTrackableAdvancedOptions
                {
                    LaplaceThreshold = trackerData.AdvancedOptions.LaplaceThreshold,
                    NormalThreshold = trackerData.AdvancedOptions.NormalThreshold,
                    LineGradientThreshold = trackerData.AdvancedOptions.LineGradientThreshold,
                    LineSearchLengthInitRelative = trackerData.AdvancedOptions.LineSearchLengthInitRelative,
                    LineSearchLengthTrackingRelative = trackerData.AdvancedOptions.LineSearchLengthTrackingRelative,
                    MinInlierRatioInit = trackerData.AdvancedOptions.MinInlierRatioInit,
                    MinInlierRatioTracking = trackerData.AdvancedOptions.MinInlierRatioTracking,
                    KeyFrameDistance = trackerData.AdvancedOptions.KeyFrameDistance,
                };
            }

            ApplyCommonProperties(modelTrackable, trackerData);

            return modelTrackable;
        }

        private async Task<Texture2D> GetImageAssetForImageTracker(IARTrackerData trackerData)
        {
            // A missing or invalid image asset ID falls back to LoadDefaultTrackableTexture
            // instead of failing.
            if (trackerData.ImageAssetId != null && trackerData.ImageAssetId.Valid)
            {
                return await textureLoader.LoadAssetAsync(trackerData.ImageAssetId);
            }
            return LoadDefaultTrackableTexture();
        }
    }
}

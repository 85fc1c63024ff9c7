/*
 * Chooses and wires up a bundle loader for a project based on the major number of its publish
 * version. A null version or major 0 gets a raw glTF loader, major 1 gets the Create1 loader, and
 * major 2 or higher gets the Create2 loader. Services passed to the constructor are held for the
 * factory's lifetime. Each Create call builds a fresh set of per-load objects: file system,
 * directory provider, unarchiver, scene root lookup and, in the Create2 branch, step, camera,
 * callout, audio and video lookups. These are shared between the builders of one loader. Create
 * also overwrites a process-wide static coordinate conversion scale, so the value in force is
 * whatever the most recent Create call set.
 */
using GLTF;
using Scope.BundleLoader.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityGLTF;
using vector3 = GLTF.Math.Vector3;

namespace Scope.BundleLoader
{
	public class BundleLoaderFactory : IBundleLoaderFactory
	{
		/// <summary>
		/// Written into the glTF library's static conversion scale for Create1 bundles; it flips
		/// the sign of Z only.
		/// </summary>
		private static readonly vector3 CREATE1_CONVERSION_SCALE = new vector3(1, 1, -1);
		/// <summary>
		/// Used for raw glTF and Create2 bundles; it flips the sign of X only, where the Create1
		/// value flips Z.
		/// </summary>
		private static readonly vector3 DEFAULT_CONVERSION_SCALE = new vector3(-1, 1, 1);
		/// <summary>
		/// Filled by RegisterSerializerOverride and read only in the Create1 branch of Create.
		/// Entries are kept in registration order, and the same instance can appear more than once.
		/// </summary>
		private readonly List<IUnityComponentSerializerOverride> serializersToOverrideWith = new List<IUnityComponentSerializerOverride>();
		private readonly IAlignmentStepLookup alignmentStepLookup;
		private readonly IAudioPlaybackControllerFactory audioSourceFactory;
		private readonly IScenarioMediaCache scenarioMediaCache;
		private readonly IVisibilityManager visibilityManager;
		private readonly IInteractiveModeCameraLookup interactiveModeCameraLookup;
		private readonly IActiveCreate2StepManager activeCreate2StepManager;
		private readonly Core.IUIVariables uiVariables;
		private readonly IQuizGrading quizGrading;
		private readonly Core.IScreenSizeService screenSizeService;
		private readonly Core.IScenarioUrlOpener scenarioUrlOpener;
		private readonly IOutlineEffectService outlineEffectService;
		private readonly IHighlightSphereEffectService highlightSphereEffectService;
		private readonly IVoiceCommandService voiceCommandService;
		private readonly Core.IIoTDataService iotDataService;
		private readonly Core.ITimeProvider timeProvider;
		private readonly Core.IScenarioAttachmentsService scenarioAttachments;
		private readonly ContentTransformProvider contentTransformProvider;
		private readonly string encryptionKey;
		private readonly Core.IAlignmentStepActivator alignmentStepActivator;
		private readonly IBundleAssetFileManager bundleAssetFileManager;

		/// <summary>
		/// Versions that match one of these entries, decoration included, get flipped video UVs
		/// even though they are not below the ga5 2.0.4 cutoff in CheckIfShouldFlipVideoUVs.
		/// </summary>
		private readonly List<Version> VersionsRequiringUVFlip = new List<Version> {
			new Version("ga1", 2, 0, 4),
			new Version("ga2", 2, 0, 4),
			new Version("ga3", 2, 0, 4),
			new Version("ga4", 2, 0, 4)
		};

		/// <summary>
		/// Every dependency except encryptionKey is checked and throws ArgumentNullException when
		/// null. That means a half-built factory is never returned.
		/// </summary>
		public BundleLoaderFactory(
			IAlignmentStepLookup alignmentStepLookup,
			IAudioPlaybackControllerFactory audioSourceFactory,
			IScenarioMediaCache scenarioMediaCache,
			IVisibilityManager visibilityManager,
			IInteractiveModeCameraLookup interactiveModeCameraLookup,
			IActiveCreate2StepManager activeCreate2StepManager,
			Core.IUIVariables uiVariables,
			IQuizGrading quizGrading,
			Core.IScreenSizeService screenSizeService,
			Core.IScenarioUrlOpener scenarioUrlOpener,
			IOutlineEffectService outlineEffectService,
			IHighlightSphereEffectService highlightSphereEffectService,
			IVoiceCommandService voiceCommandService,
			Core.IIoTDataService iotDataService,
			Core.IAlignmentStepActivator alignmentStepActivator,
			Core.ITimeProvider timeProvider,
			Core.IScenarioAttachmentsService scenarioAttachments,
			IBundleAssetFileManager bundleAssetFileManager,
			ContentTransformProvider contentTransformProvider,
			string encryptionKey
			)
		{
			this.alignmentStepLookup = alignmentStepLookup ?? throw new ArgumentNullException(nameof(alignmentStepLookup));
			this.audioSourceFactory = audioSourceFactory ?? throw new ArgumentNullException(nameof(audioSourceFactory));
			this.scenarioMediaCache = scenarioMediaCache ?? throw new ArgumentNullException(nameof(scenarioMediaCache));
			this.visibilityManager = visibilityManager ?? throw new ArgumentNullException(nameof(visibilityManager));
			this.interactiveModeCameraLookup = interactiveModeCameraLookup ?? throw new ArgumentNullException(nameof(interactiveModeCameraLookup));
			this.activeCreate2StepManager = activeCreate2StepManager ?? throw new ArgumentNullException(nameof(activeCreate2StepManager));
			this.uiVariables = uiVariables ?? throw new ArgumentNullException(nameof(uiVariables));
			this.quizGrading = quizGrading ?? throw new ArgumentNullException(nameof(quizGrading));
			this.screenSizeService = screenSizeService ?? throw new ArgumentNullException(nameof(screenSizeService));
			this.scenarioUrlOpener = scenarioUrlOpener ?? throw new ArgumentNullException(nameof(scenarioUrlOpener));
			this.outlineEffectService = outlineEffectService ?? throw new ArgumentNullException(nameof(outlineEffectService));
			this.highlightSphereEffectService = highlightSphereEffectService ?? throw new ArgumentNullException(nameof(highlightSphereEffectService));
			this.voiceCommandService = voiceCommandService ?? throw new ArgumentNullException(nameof(voiceCommandService));
			this.iotDataService = iotDataService ?? throw new ArgumentNullException(nameof(iotDataService));
			this.alignmentStepActivator = alignmentStepActivator ?? throw new ArgumentNullException(nameof(alignmentStepActivator));
			this.scenarioAttachments = scenarioAttachments ?? throw new ArgumentNullException(nameof(scenarioAttachments));
			this.timeProvider = timeProvider ?? throw new ArgumentNullException(nameof(timeProvider));
			this.contentTransformProvider = contentTransformProvider ?? throw new ArgumentNullException(nameof(contentTransformProvider));
			this.bundleAssetFileManager = bundleAssetFileManager ?? throw new ArgumentNullException(nameof(bundleAssetFileManager));
			
			// Stored as given, with no null check, and passed to each BundleUnarchiver that Create
			// builds.
			this.encryptionKey = encryptionKey;

			// Runs once per factory construction, before any loader exists, so glTF library
			// logging is routed before the first import.
			Logger.RegisterLogger(new UnityGLTFDebugLogger());
		}

		/// <summary>
		/// The returned SharedDisposable wraps a loader whose helpers were all built in this call.
		/// Only the constructor's services and the static conversion scale outlive it.
		/// </summary>
		public SharedDisposable<IBundleLoader> Create(Version projectPublishVersion, IBundleReader bundleReader)
		{
			var bundleDirectoryProvider = new BundleDirectoryProvider();
			var fileSystem = new FileSystem();
			var unarchiver = new BundleUnarchiver(new Archivist(), encryptionKey);
			var textureLoader = new TextureLoader(bundleDirectoryProvider, fileSystem, scenarioMediaCache);
			var assetFilePathProvider = new AssetFilePathProvider(bundleDirectoryProvider, fileSystem, bundleAssetFileManager);
			// Reflection is used to assign the library's public static
			// CoordinateSpaceConversionScale. The assignment is global and is not restored, so it
			// affects every later import until another Create call changes it.
			var conversionScaleField = typeof(UnityGLTF.Extensions.SchemaExtensions).GetField(nameof(UnityGLTF.Extensions.SchemaExtensions.CoordinateSpaceConversionScale), BindingFlags.Static | BindingFlags.Public);
			// One instance is shared by the active scene manager and the scene importer of the
			// branch taken below, so both see the same root objects.
			var sceneRootObjectLookup = new SceneRootObjectLookup();
			var activeGLTFSceneManager = new ActiveGLTFSceneManager(sceneRootObjectLookup);
			var materialDecorator = new RendererSettingsApplicator();
			var fontLoader = new FontLoader();

			// A null version is tested first, so the Major reads below never see null. For
			// example, 0.x and null both land here, 1.x goes to the Create1 branch, and 2.x or 3.x
			// go to the Create2 branch.
			if (projectPublishVersion == null || projectPublishVersion.Major == 0)
			{
				// Set scale factor for Create
				conversionScaleField.SetValue(null, DEFAULT_CONVERSION_SCALE);

				var gltfObjectDeserializer = new GLTFRootDeserializer(fileSystem);
				var baseGLTFSceneImporter = new BaseGLTFSceneImporter(fileSystem, gltfObjectDeserializer, sceneRootObjectLookup, materialDecorator);
				var defaultTrackableBuilder = new DefaultTrackableBuilder();
				var rawGLTFBundleLoader = new RawGLTFBundleLoader(baseGLTFSceneImporter, fileSystem, unarchiver, bundleDirectoryProvider, defaultTrackableBuilder, activeGLTFSceneManager, bundleReader);
				return new SharedDisposable<IBundleLoader>(rawGLTFBundleLoader);
			}
			else if (projectPublishVersion.Major < 2)
			{
				// Set scale factor for Create 1
				conversionScaleField.SetValue(null, CREATE1_CONVERSION_SCALE);

				var targetTextureApplier = new TargetTextureApplier();
				var gltfMaterialImportExtension = new GLTFMaterialImportExtension(targetTextureApplier);
				var gltfObjectDeserializer = new GLTFRootDeserializer(fileSystem);
				var gltfSceneImporter = new Create1GLTFSceneImporter(fileSystem, gltfMaterialImportExtension, gltfObjectDeserializer, sceneRootObjectLookup, materialDecorator);
				// The same deserializer instance goes to SerializeSceneComponents, to
				// RectTransformSerializer and to the override loop. Changes an override makes to
				// it are therefore seen by all of them.
				var componentSerializer = new WorkLinkDeserializer(gltfSceneImporter, highlightSphereEffectService);
				var component = new SerializeSceneComponents(gltfSceneImporter, componentSerializer, targetTextureApplier);
				var rectTransformSerializer = new RectTransformSerializer(gltfSceneImporter, componentSerializer);
				var defaultTrackableBuilder = new DefaultTrackableBuilder();

				// Apply any additional IUnityComponentSerializerOverride instances
				foreach (var serializationOverride in serializersToOverrideWith)
				{
					serializationOverride.Override(componentSerializer, component);
				}

				return new SharedDisposable<IBundleLoader>(new Create1BundleLoader(component, rectTransformSerializer, componentSerializer, gltfSceneImporter, fileSystem, unarchiver, bundleDirectoryProvider, defaultTrackableBuilder, activeGLTFSceneManager, fontLoader, bundleReader));
			}
			else
			{
				// Set scale factor for Create 2
				conversionScaleField.SetValue(null, DEFAULT_CONVERSION_SCALE);

				var audioClipLoader = new AudioClipLoader(bundleDirectoryProvider, fileSystem, scenarioMediaCache);
				var spriteLoader = new SpriteLoader(bundleDirectoryProvider, fileSystem, textureLoader, scenarioMediaCache);
				var materialExtrasDeserializer = new MaterialExtrasDeserializer();
				var stepLookup = new StepLookup();
				var sequenceLookup = new SequenceLookup();
				var quizMeshRegistry = new QuizMeshRegistry();
				var calloutLookup = new CalloutLookup();
				var audioSourceLookup = new AudioSourceLookup();
				var cameraLookup = new CameraLookup();
				var videoPlaybackLookup = new VideoPlaybackLookup();

				// Create2 bundles are read with the GLB deserializer, whereas the other two
				// branches use GLTFRootDeserializer.
				var gltfObjectDeserializer = new GLBRootDeserializer(fileSystem);
				var gltfSceneImporter = new Create2GLTFSceneImporter(fileSystem, gltfObjectDeserializer, materialExtrasDeserializer, sceneRootObjectLookup, materialDecorator);
				var renderTextureFactory = new RenderTextureFactory();
				var cameraBuilder = new CameraBuilder(renderTextureFactory, cameraLookup, gltfSceneImporter);
				// cameraLookup and stepLookup are shared by the camera builders, the UI, trigger
				// and animation builders and the step manager configuration below. A camera or
				// step registered by one is visible to the others for this load.
				var interactiveModeCameraBuilder = new InteractiveModeCameraBuilder(stepLookup, cameraLookup, interactiveModeCameraLookup, cameraBuilder);
				var scopeTrackableBuilder = new ScopeTrackableBuilder(textureLoader, assetFilePathProvider, gltfSceneImporter, cameraLookup, cameraBuilder);
				var alignmentStepDataBuilder = new AlignmentStepDataBuilder(alignmentStepLookup, stepLookup, sequenceLookup);

				// The UV flip decision is taken once per Create from the publish version and fixed
				// into the video controller factory.
				var videoPlaybackControllerFactory = new VideoPlaybackControllerFactory(CheckIfShouldFlipVideoUVs(projectPublishVersion), gltfSceneImporter, assetFilePathProvider, videoPlaybackLookup);
				// The array is handed whole to TimeLineFragmentBuilder. Several builders close
				// over the per-load lookups (videoPlaybackLookup, audioSourceLookup,
				// calloutLookup, stepLookup), which the later builders in this branch fill.
				var animationBuilders = new IScopeAnimationBuilder[] {
					new RelativePositionAnimationBuilder(contentTransformProvider),
					new RelativeRotationAnimationBuilder(contentTransformProvider),
					new RelativeScaleAnimationBuilder(),
					new CascadingColorAnimationBuilder(timeProvider),
					new AbsoluteOpacityAnimationBuilder(),
					new HighlighterAnimationBuilder(highlightSphereEffectService),
					new ScopeAnimationClipAnimationBuilder(sceneRootObjectLookup, gltfSceneImporter),
					new VideoPlaybackAnimationBuilder(videoPlaybackLookup),
					new AudioPlaybackAnimationBuilder(audioSourceLookup),
					new VisibilityToggleEventAnimationBuilder(gltfSceneImporter, visibilityManager),
					new MoveToStepEventAnimationBuilder(stepLookup),
					new CalloutToggleEventAnimationBuilder(calloutLookup),
					new AlignmentEventAnimationBuilder(alignmentStepActivator)
				};
				var timelineFragmentBuilder = new TimeLineFragmentBuilder(new EasedAnimationCurveBuilder(), animationBuilders);
				var timelineBuilder = new TimeLineBuilder(gltfSceneImporter, timelineFragmentBuilder, stepLookup);
				var bundleDataDeserializer = BuildCreate2BundleDataDeserializer(gltfSceneImporter, materialExtrasDeserializer);
				var scopeSdkBuilder = new ScopeSDKBuilder(stepLookup, sequenceLookup);
				var triggerBuilder = new TriggerBuilder(gltfSceneImporter, stepLookup, visibilityManager, scenarioUrlOpener);
				var attachmentsBuilder = new ScenarioStepAttachmentsBuilder(stepLookup, scenarioAttachments, assetFilePathProvider, fileSystem);
				var returnVal = new SharedDisposable<IBundleLoader>(new Create2BundleLoader(gltfSceneImporter, fileSystem, bundleAssetFileManager, unarchiver, bundleDirectoryProvider, scopeSdkBuilder, new UITemplateBuilder(stepLookup, spriteLoader, assetFilePathProvider, cameraLookup, cameraBuilder, uiVariables, screenSizeService), timelineBuilder, new KHRUnityLightBuilder(gltfSceneImporter), bundleDataDeserializer, cameraBuilder, interactiveModeCameraBuilder, alignmentStepDataBuilder, new NodeVisibilitySettingsApplicator(gltfSceneImporter), new CalloutBuilder(gltfSceneImporter, calloutLookup, fontLoader, uiVariables), new Text3DBuilder(gltfSceneImporter, fontLoader, uiVariables), new BillboardBuilder(gltfSceneImporter), new ObjectTriggerBuilder(triggerBuilder, gltfSceneImporter, stepLookup, calloutLookup, outlineEffectService, highlightSphereEffectService, voiceCommandService), new StepConditionalBuilder(triggerBuilder, stepLookup, uiVariables), new Create2ChecklistBuilder(stepLookup, quizGrading, quizMeshRegistry, gltfSceneImporter), new AudioPlaybackControllerBuilder(gltfSceneImporter, audioClipLoader, audioSourceLookup, audioSourceFactory), scopeTrackableBuilder, videoPlaybackControllerFactory, bundleReader, activeCreate2StepManager, uiVariables, iotDataService, attachmentsBuilder));
				// The step manager is configured after the loader exists, because the
				// configuration carries returnVal.Share() together with the same per-load lookups
				// the loader's builders use. It is reconfigured on every Create2 call.
				activeCreate2StepManager.Configure(new ActiveCreate2StepManagerConfiguration(activeGLTFSceneManager, stepLookup, gltfSceneImporter, returnVal.Share(), sceneRootObjectLookup, audioSourceLookup, videoPlaybackLookup, cameraLookup, calloutLookup, quizMeshRegistry));
				return returnVal;
			}
		}

		/// <summary>
		/// Builds the Create2 deserializer tree. The same KHRLightDeserializer serves both the
		/// bundle level and node extras, and one TriggerDataDeserializer serves node extras and
		/// step conditionals.
		/// </summary>
		private ICreate2BundleDataDeserializer BuildCreate2BundleDataDeserializer(IGLTFSceneImporter gltfSceneImporter, IMaterialExtrasDeserializer materialExtrasDeserializer)
		{
			var lightDeserializer = new KHRLightDeserializer();
			var triggerDeserializer = new TriggerDataDeserializer();
			return new Create2BundleDataDeserializer(gltfSceneImporter,
			new SequenceDataDeserializer(),
			new UIDataDeserializer(),
			new TimeLineDataDeserializer(),
			lightDeserializer,
			new Create2NodeExtrasDeserializer(
				new NodeVisibilitySettingsDeserializer(),
				new CalloutDataDeserializer(),
				triggerDeserializer,
				new AudioSourceDeserializer(),
				lightDeserializer,
				new BillboardDeserializer(),
				new Text3DDeserializer()),
			new Create2CameraExtrasDeserializer(),
			materialExtrasDeserializer,
			new Create2ChecklistDataDeserializer(),
			new ARTrackerDeserializer(),
			new StepConditionalDeserializer(triggerDeserializer),
			message => throw new BundleLoadException(message));
		}

		/// <summary>
		/// Null is rejected. Nothing removes entries, so an overrider stays active for all later
		/// Create1 loads from this factory.
		/// </summary>
		public void RegisterSerializerOverride(IUnityComponentSerializerOverride overrider)
		{
			if (overrider == null)
				throw new ArgumentNullException(nameof(overrider));

			serializersToOverrideWith.Add(overrider);
		}

		bool CheckIfShouldFlipVideoUVs(Version scenarioVersion)
		{
			var firstVersionWithNewForward = new Version("ga5", 2, 0, 4);
			// True when the version is below ga5 2.0.4, or when it is 2.0.4 with decoration ga1
			// through ga4. For example, 1.9.0 is below the cutoff and flips, while a version
			// matching ga5 2.0.4 exactly is neither below it nor in the list and does not flip.
			return scenarioVersion < firstVersionWithNewForward || VersionsRequiringUVFlip.Any(x => EqualsIncludingDecoration(x, scenarioVersion));
		}

		/// <summary>
		/// Both the == result and the Decoration strings must match.
		/// </summary>
		static bool EqualsIncludingDecoration(BaseVersion firstVersion, BaseVersion secondVersion)
		{
			return firstVersion == secondVersion && firstVersion.Decoration == secondVersion.Decoration;
		}
	}
}

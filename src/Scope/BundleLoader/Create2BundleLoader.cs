/*
 * Loads a Create2 bundle on top of the base glTF bundle loader. First it reads the bundle metadata
 * and deserializes the bundle data. Then it builds the shared pieces: the Scope SDK, checklists,
 * alignment, lighting, IoT connections and attachments. GetGLTFSceneLoadSteps supplies a second
 * list of steps that runs once per step scene. Those per-step builders read the data held by
 * bundleDataDeserializer, use the scopeSDK field and use ExtensionDataVersion, so they depend on
 * the shared steps having run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GLTF.Schema;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Rendering;
using ReflectionProbe = UnityEngine.ReflectionProbe;

namespace Scope.BundleLoader
{
	#region BundleExtraIds

	public class Create2BundleLoader :  BaseGLTFBundleLoader
	{
		public const string SEQUENCE_DATA_EXTRA_KEY = "sequenceData";
		public const string TIMELINE_DATA_EXTRA_KEY = "timelineData";
		public const string UI_DATA_EXTRA_KEY = "uiData";
		public const string NODE_VISIBILITY_EXTRA_KEY = "visibility";
		public const string NODE_TRIGGERS_EXTRA_KEY = "triggers";
		public const string ANNOTATION_EXTRA_KEY = "annotation";
		public const string AUDIO_EXTRA_KEY = "audio";

		/// <summary>
		/// Defaults to 2 and is replaced by the metadata value in ReadMetadata. It is passed to the
		/// deserializer and to the timeline and alignment builders, and BuildDefaultScopeTrackable
		/// uses it to choose a path.
		/// </summary>
		public int ExtensionDataVersion { get; private set; } = 2;
		private readonly IBundleAssetFileManager assetFileManager;
		private readonly IScopeSDKBuilder scopeSDKBuilder;
		private readonly IStepUIBuilder stepUIBuilder;
		private readonly ITimeLineBuilder timeLineBuilder;
		private readonly IKHRUnityLightBuilder lightBuilder;
		private readonly ICameraBuilder cameraBuilder;
		private readonly INodeVisibilityApplicator nodeVisibilityApplicator;
		private readonly ICalloutBuilder calloutBuilder;
		private readonly IText3DBuilder text3DBuilder;
		private readonly IBillboardBuilder billboardBuilder;
		private readonly IObjectTriggerBuilder objectTriggerBuilder;
		private readonly IStepConditionalBuilder stepConditionalBuilder;
		private readonly ICreate2ChecklistBuilder checklistBuilder;
		private readonly IScopeTrackableBuilder scopeTrackableBuilder;
		private readonly IAudioPlaybackControllerBuilder audioSourceBuilder;
		private readonly ICreate2BundleDataDeserializer bundleDataDeserializer;
		private readonly IVideoPlaybackControllerFactory videoPlaybackControllerFactory;
		private readonly IInteractiveModeCameraBuilder interactiveModeCameraBuilder;
		private readonly IAlignmentStepDataBuilder alignmentStepDataBuilder;
		private readonly IActiveCreate2StepManager activeCreate2StepManager;
		private readonly Scope.Core.IUIVariables uiVariables;
		private readonly Scope.Core.IIoTDataService iotDataService;
		private readonly IScenarioStepAttachmentsBuilder attachmentsBuilder;

		/// <summary>
		/// Stays null until the "Building Scope SDK" step runs. PrepareVideoMaterials,
		/// BuildAnimations and ActivateGLTFScene all read it, so they rely on that step having run
		/// first.
		/// </summary>
		private IScopeSDK scopeSDK;
		protected override bool LoadMultiThreaded => false; 
		
		public Create2BundleLoader(IGLTFSceneImporter gltfSceneImporter,
		                           IFileSystem fileSystem,
		                           IBundleAssetFileManager assetFileManager,
		                           IBundleUnarchiver unArchiver,
		                           IBundleDirectoryProvider bundleDirectoryProvider,
		                           IScopeSDKBuilder scopeSDKBuilder,
		                           IStepUIBuilder stepUIBuilder,
		                           ITimeLineBuilder timeLineBuilder,
		                           IKHRUnityLightBuilder lightBuilder,
		                           ICreate2BundleDataDeserializer bundleDataDeserializer,
		                           ICameraBuilder cameraBuilder,
		                           IInteractiveModeCameraBuilder interactiveModeCameraBuilder,
		                           IAlignmentStepDataBuilder alignmentStepDataBuilder,
		                           INodeVisibilityApplicator nodeVisibilityApplicator,
		                           ICalloutBuilder calloutBuilder,
		                           IText3DBuilder text3DBuilder,
		                           IBillboardBuilder billboardBuilder,
		                           IObjectTriggerBuilder objectTriggerBuilder,
		                           IStepConditionalBuilder stepConditionalBuilder,
		                           ICreate2ChecklistBuilder checklistBuilder,
		                           IAudioPlaybackControllerBuilder audioSourceBuilder,
		                           IScopeTrackableBuilder scopeTrackableBuilder,
		                           IVideoPlaybackControllerFactory videoPlaybackControllerFactory,
		                           IBundleReader bundleReader,
		                           IActiveCreate2StepManager activeCreate2StepManager,
		                           Scope.Core.IUIVariables uiVariables,
		                           Scope.Core.IIoTDataService iotDataService,
		                           IScenarioStepAttachmentsBuilder attachmentsBuilder) : base(gltfSceneImporter, fileSystem, unArchiver,
			bundleDirectoryProvider, scopeTrackableBuilder, bundleReader)
		{
			// Only dependencies kept in this class are checked here. A null throws
			// ArgumentNullException naming the parameter, so a missing dependency fails at
			// construction. scopeTrackableBuilder is both passed to base and stored here.
			this.assetFileManager = assetFileManager ?? throw new ArgumentNullException(nameof(assetFileManager));
			this.scopeSDKBuilder = scopeSDKBuilder ?? throw new ArgumentNullException(nameof(scopeSDKBuilder));
			this.stepUIBuilder = stepUIBuilder ?? throw new ArgumentNullException(nameof(stepUIBuilder));
			this.timeLineBuilder = timeLineBuilder ?? throw new ArgumentNullException(nameof(timeLineBuilder));
			this.lightBuilder = lightBuilder ?? throw new ArgumentNullException(nameof(lightBuilder));
			this.bundleDataDeserializer = bundleDataDeserializer ?? throw new ArgumentNullException(nameof(bundleDataDeserializer));
			this.cameraBuilder = cameraBuilder ?? throw new ArgumentNullException(nameof(cameraBuilder));
			this.interactiveModeCameraBuilder = interactiveModeCameraBuilder ?? throw new ArgumentNullException(nameof(interactiveModeCameraBuilder));
			this.alignmentStepDataBuilder = alignmentStepDataBuilder ?? throw new ArgumentNullException(nameof(alignmentStepDataBuilder));
			this.nodeVisibilityApplicator = nodeVisibilityApplicator ?? throw new ArgumentNullException(nameof(nodeVisibilityApplicator));
			this.calloutBuilder = calloutBuilder ?? throw new ArgumentNullException(nameof(calloutBuilder));
			this.text3DBuilder = text3DBuilder ?? throw new ArgumentNullException(nameof(text3DBuilder));
			this.billboardBuilder = billboardBuilder ?? throw new ArgumentNullException(nameof(billboardBuilder));
			this.objectTriggerBuilder = objectTriggerBuilder ?? throw new ArgumentNullException(nameof(objectTriggerBuilder));
			this.stepConditionalBuilder = stepConditionalBuilder ?? throw new ArgumentNullException(nameof(stepConditionalBuilder));
			this.checklistBuilder = checklistBuilder ?? throw new ArgumentNullException(nameof(checklistBuilder));
			this.audioSourceBuilder = audioSourceBuilder ?? throw new ArgumentNullException(nameof(audioSourceBuilder));
			this.videoPlaybackControllerFactory = videoPlaybackControllerFactory ?? throw new ArgumentNullException(nameof(videoPlaybackControllerFactory));
			this.scopeTrackableBuilder = scopeTrackableBuilder ?? throw new ArgumentNullException(nameof(scopeTrackableBuilder));
			this.activeCreate2StepManager = activeCreate2StepManager ?? throw new ArgumentNullException(nameof(activeCreate2StepManager));
			this.uiVariables = uiVariables ?? throw new ArgumentNullException(nameof(uiVariables));
			this.iotDataService = iotDataService ?? throw new ArgumentNullException(nameof(iotDataService));
			this.attachmentsBuilder = attachmentsBuilder ?? throw new ArgumentNullException(nameof(attachmentsBuilder));
		}

		/// <summary>
		/// Builds the steps for one step scene, each weighted 0.1, in list order. The lambdas
		/// capture context and run only when the caller executes the steps. ApplyNodeExtras assigns
		/// SelectableIDs in context.StepSelectableRegistry before BuildAdditionalTriggers and
		/// BuildStepConditionsAsync run.
		/// </summary>
		public override IEnumerable<IAwaitableLoadStep> GetGLTFSceneLoadSteps(GLTFSceneLoadContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			var steps = new List<IAwaitableLoadStep>();
			steps.Add(new AwaitableLoadStep("Preparing Video Materials",0.1f, _ => PrepareVideoMaterials(context)));
			steps.Add(new AwaitableLoadStep("Building Cameras",0.1f, _ => BuildUnityCameras(context)));
			steps.Add(new AwaitableLoadStep("Configuring Cameras",0.1f, _ => BuildInteractiveModeCameras(context)));
			steps.Add(new AwaitableLoadStep("Building UI Templates",0.1f, _ => BuildStepUI(context)));
			steps.Add(new AwaitableLoadStep("Applying Node Extras",0.1f, _ => ApplyNodeExtras(context)));
			steps.Add(new AwaitableLoadStep("Building Animations",0.1f, _ => BuildAnimations(context)));
			steps.Add(new AwaitableLoadStep("Build Additional Triggers",0.1f, _ => BuildAdditionalTriggers(context)));
			steps.Add(new AwaitableLoadStep("Building Step Conditions", 0.1f, _ => BuildStepConditionsAsync(context)));
			return steps;
		}
		
		/// <summary>
		/// The order of this list matters. ReadMetadata sets the deserializer's DataVersion before
		/// the deserializer's own steps, which are added next. Every later step reads BundleData,
		/// which those steps fill. Attachments get weight 0.4 and receive the progress object, so
		/// they can report partial progress.
		/// </summary>
		protected override List<ILoadStep> GetAdditionalLoadSteps(float subStepStartProgress)
		{
			var loadStepSteps = new List<ILoadStep>();
			loadStepSteps.Add(new AwaitableLoadStep("Reading metadata", 0.1f, _ => ReadMetadata()));
			loadStepSteps.AddRange(bundleDataDeserializer.GetLoadSteps());
			loadStepSteps.Add(new LoadStep("Moving asset files to expected directories", 0.1f, new LoadStep.LoadStepWorker(_ => MoveAssetsToExpectedDirectoriesAsync())));
			loadStepSteps.Add(new LoadStep("Building Scope SDK",0.1f, new LoadStep.LoadStepWorker(_ => BuildScopeSDK())));
			loadStepSteps.Add(new AwaitableLoadStep("Building Checklists", 0.1f, _ => BuildChecklists()));
			loadStepSteps.Add(new AwaitableLoadStep("Building Alignment Settings",0.1f, _ => BuildAlignmentData()));
			loadStepSteps.Add(new LoadStep("Building Ambient Lighting", 0.1f, new LoadStep.LoadStepWorker(_ => BuildAmbientLights())));
			loadStepSteps.Add(new AwaitableLoadStep("Build Data Connections", 0.1f, _ => BuildDataConnections()));
			loadStepSteps.Add(new AwaitableLoadStep("Build Attachments", 0.4f, progress => BuildAttachments(progress)));
			return loadStepSteps;
		}

		/// <summary>
		/// Reads through to the deserializer on every access rather than caching, so it reflects
		/// whatever the deserializer steps have filled so far.
		/// </summary>
		private ICreate2BundleData BundleData => bundleDataDeserializer.BundleData;
		
		private IEnumerator BuildScopeSDK()
		{
			scopeSDK = scopeSDKBuilder.Build(BundleData.SequenceData);
			yield return null;
		}

		/// <summary>
		/// The catch sits outside the copy loop. A failure on one file logs the exception and skips
		/// the remaining files, but the load itself continues.
		/// </summary>
		private IEnumerator MoveAssetsToExpectedDirectoriesAsync()
		{
			try
			{
				MoveAssetsToExpectedDirectories();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}

			yield break;
		}

		/// <summary>
		/// A file is copied only when nothing exists at its target path yet. An existing target is
		/// kept even if its contents differ from the bundle copy.
		/// </summary>
		private void MoveAssetsToExpectedDirectories()
		{
			var assets = assetFileManager.GetFiles(bundleDirectoryProvider.BundleDirectory);
			foreach (var assetPath in assets)
			{
				var expectedPath = assetFileManager.GetFileTargetPath(assetPath);
				if (!fileSystem.FileExists(expectedPath))
				{
					fileSystem.CopyFile(assetPath, expectedPath, true);
				}
			}
		}

		/// <summary>
		/// ProjectName is unpublished first so a name from an earlier bundle does not linger when
		/// the metadata cannot be read. On null metadata, ExtensionDataVersion keeps its current
		/// value (2 unless set before), and that value still goes to the deserializer.
		/// </summary>
		private async Task ReadMetadata()
		{
			var metaReader = new GetMetaDataFromRawFile(fileSystem);
			var metaData = await BundleMetaDataManager.ReadAsync(metaReader, bundleDirectoryProvider.BundleDirectory);
			uiVariables.Unpublish("ProjectName");
            if (metaData != null)
            {
                ExtensionDataVersion = metaData.ExtensionDataVersion;
                uiVariables.Publish("ProjectName", metaData.ScenarioName);
            }
            else
            {
                Debug.LogError("Could not read C2 data-format version!  Using default value.");
            }

            bundleDataDeserializer.DataVersion = ExtensionDataVersion;
		}

		/// <summary>
		/// Bundles below version 6 build the base default trackable; version 6 and above skip it.
		/// For example, version 5 runs base.BuildDefaultScopeTrackable and then yields once more,
		/// while version 6 only yields.
		/// </summary>
		protected override IEnumerator BuildDefaultScopeTrackable()
		{
			if (ExtensionDataVersion < 6)
			{
				yield return base.BuildDefaultScopeTrackable();
			}
			
			yield return null;
		}

		/// <summary>
		/// Casts the SDK's flow to IStepProvider and loads its start step by ID. This needs
		/// scopeSDK to have been built by the earlier step.
		/// </summary>
		protected override async Task ActivateGLTFScene(ILoadProgress loadProgress)
		{
			await activeCreate2StepManager.LoadStep(((IStepProvider)scopeSDK.scopeFlow).StartStep.ID, loadProgress);
		}

		private IEnumerator BuildAmbientLights()
		{
			// Changing the skybox and ambient settings does not refresh baked ambient data on its
			// own. DynamicGI.UpdateEnvironment recomputes it after both assignments.
			RenderSettings.skybox = Resources.Load<Material>("Materials/c2_skybox");
			RenderSettings.ambientIntensity = 0.6816901f;
			DynamicGI.UpdateEnvironment();
			var reflectionProbeGameObject = new GameObject("ReflectionProbe");
			var reflectionProbe = reflectionProbeGameObject.AddComponent<ReflectionProbe>();
			// A culling mask of 0 renders no layers, so the realtime probe captures only the
			// skybox. The 10000-unit box makes that reflection cover the whole scene.
			reflectionProbe.cullingMask = 0;
			reflectionProbe.size = Vector3.one * 10000;
			reflectionProbe.mode = ReflectionProbeMode.Realtime;
			reflectionProbe.refreshMode = ReflectionProbeRefreshMode.OnAwake;
			yield return null;
		}

		private async Task BuildAlignmentData()
		{
			var trackables = new List<IScopeTrackable>();
			// A null TrackerData is treated as an empty list. Only InvalidTrackableException is
			// caught per trackable; any other exception leaves the method before alignment is
			// built.
			foreach (var trackableExtra in BundleData.TrackerData ?? Enumerable.Empty<IARTrackerData>())
			{
				try
				{
					var trackable = await scopeTrackableBuilder.Build(trackableExtra);
					trackables.Add(trackable);
				}
				catch (InvalidTrackableException error)
				{
					Debug.LogException(error);
				}
			}

			try
			{
				// Receives only the trackables that built, which may be an empty list when every
				// tracker failed or none exist.
				alignmentStepDataBuilder.Build(BundleData.SequenceData, trackables, ExtensionDataVersion);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		private async Task BuildStepUI(GLTFSceneLoadContext context)
		{
			if (BundleData.StepUIData == null)
			{
				return;
			}
			// UI data is keyed by the serialized step ID, so a step without an entry builds no UI.
			if(BundleData.StepUIData.TryGetValue(context.SerializedStepId, out var uiData))
			{
				try
				{
					await stepUIBuilder.BuildAsync(uiData);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		private async Task PrepareVideoMaterials(GLTFSceneLoadContext context)
		{
			if (BundleData.MaterialData != null)
			{
				foreach (var materialData in BundleData.MaterialData)
				{
					// Only materials whose Type is exactly "video" get a controller. Only
					// FailedToBuildVideoControllerException is caught and logged; any other
					// exception ends the remaining materials' loop.
					if (materialData.Type == "video")
					{
						try
						{
							await videoPlaybackControllerFactory.BuildVideoControllerForMaterial(materialData, context.SceneNodes, scopeSDK, context.StepSelectableRegistry);
						}
						catch (FailedToBuildVideoControllerException e)
						{
							Debug.LogError(e.Message);
						}
					}
				}
			}
		}

		/// <summary>
		/// Visits every node of the current step scene. For a node with extras, each extra kind
		/// (visibility, callouts, 3D text, billboards, triggers, audio, lights) is handled in its
		/// own loop. Each entry has its own try, so one failing entry is logged and the others
		/// still build.
		/// </summary>
		private async Task ApplyNodeExtras(GLTFSceneLoadContext context)
		{
			foreach (var nodeIndex in context.SceneNodes)
			{
				if(BundleData.NodeExtras.TryGetValue(nodeIndex, out var extras))
				{
					if (extras.VisibilitySettings != null)
					{
						foreach (var visibility in extras.VisibilitySettings)
						{
							try
							{
								await nodeVisibilityApplicator.ApplyAsync(visibility);
							}
							catch (Exception e)
							{
								// The log spells out every field of the failed setting so the
								// offending node and materials can be found without a debugger.
								var message = $"Failed to apply visibility Settings for Node {visibility.NodeIndex} " +
								              $"with Device Visibility {visibility.DeviceVisibility} and Standalone Visibility {visibility.StandaloneVisibility} " +
								              $"and Device Custom-Material Index {visibility.DeviceMaterial} " +
								              $"and Standalone Custom-Material Index {visibility.StandaloneMaterial} " +
								              $"and Parent Override set to {visibility.OverrideParentVisibility}";
								Debug.LogError(message);
								Debug.LogException(e);
							}
						}
					}

					if (extras.CalloutData != null)
					{
						foreach (var calloutData in extras.CalloutData)
						{
							try
							{
								calloutBuilder.Build(calloutData);
							}
							catch (Exception e)
							{
								Debug.LogException(e);
							}
						}
					}

					if (extras.Text3DData != null)
					{
						foreach (var text3DData in extras.Text3DData)
						{
							try
							{
								text3DBuilder.Build(text3DData);
							}
							catch (Exception e)
							{
								Debug.LogException(e);
							}
						}
					}

					if (extras.BillboardData != null)
					{
						foreach (var billboardData in extras.BillboardData)
						{
							try
							{
								billboardBuilder.Build(billboardData);
							}
							catch (Exception e)
							{
								Debug.LogException(e);
							}
						}
					}

					if (extras.ObjectTriggers != null)
					{
						foreach (var trigger in extras.ObjectTriggers)
						{
							try
							{
								await objectTriggerBuilder.BuildAsync(trigger, context.RuntimeStepId, context.StepSelectableRegistry);
							}
							catch (Exception e)
							{
								Debug.LogException(e);
							}
						}
					}

					if (extras.AudioSources != null)
					{
						foreach (var audioSourceData in extras.AudioSources)
						{
							try
							{
								await audioSourceBuilder.BuildAsync(audioSourceData);
							}
							catch (Exception e)
							{
								Debug.LogException(e);
							}
						}
					}

					// Lights need both the node's references and the bundle's light table. A null
					// table entry is logged as an exception without throwing, so the remaining
					// references still build.
					if (extras.LightReferences != null && BundleData.LightData != null)
					{
						foreach (var lightRef in extras.LightReferences)
						{
							var lightData = BundleData.LightData[lightRef.LightIndex];
							if (lightData != null)
							{
								lightBuilder.Build(lightData, lightRef.NodeIndex);
							}
							else
							{
								Debug.LogException(new Exception($"Failed to get KHR light at light index {lightRef.LightIndex}"));
							}
						}
					}
				}
				// Runs for every scene node, whether or not it has extras, so every registered
				// selectable gets an ID.
				if (context.StepSelectableRegistry.TryGetSelectablesForNode(nodeIndex, out var selectables))
				{
					// The counter is a short to match the Guid constructor's second parameter. IDs
					// depend only on node index and position. For example, node 12, selectable 3
					// gives 0000000c-0003-0000-0000-000000000000, so each (node, position) pair is
					// distinct.
					for (short i = 0; i < selectables.Count; i++)
					{
						try
						{
							selectables[i].SelectableID = new Guid(nodeIndex, i, 0, 0, 0, 0, 0, 0, 0, 0, 0);
						}
						catch (Exception e)
						{
							Debug.LogException(e);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs synchronously and returns a completed task so it fits the awaitable step signature;
		/// any exception is logged rather than failing the load.
		/// </summary>
		private Task BuildAdditionalTriggers(GLTFSceneLoadContext context)
		{
			try
			{
				objectTriggerBuilder.Build3dQuizTriggersForStep(context.RuntimeStepId, context.StepSelectableRegistry);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}

			return Task.CompletedTask;
		}
		
		private Task BuildChecklists()
		{
			// Everything here depends on ChecklistData. Without checklists, quiz settings and the
			// quiz result reference are not built even if their data exists. When present, quiz
			// settings are built first, then each checklist, then the result step reference.
			if ( BundleData.ChecklistData != null )
			{
				if (BundleData.QuizSettingsData != null)
				{
					try
					{
						checklistBuilder.BuildQuizSettings(BundleData.QuizSettingsData);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
				foreach ( var checklistData in BundleData.ChecklistData )
				{
					try
					{
						checklistBuilder.Build(checklistData);
					}
					catch ( Exception e )
					{
						Debug.LogException( e );
					}
				}

				if ( BundleData.StepUIData != null )
				{
					try
					{
						checklistBuilder.TryBuildQuizResultStepReference(BundleData.StepUIData);
					}
					catch ( Exception e )
					{
						Debug.LogException( e );
					}
				}
			}

			return Task.CompletedTask;
		}

		private async Task BuildAnimations(GLTFSceneLoadContext context)
		{
			// Timelines are keyed by serialized step ID. A step with no entry only logs a warning,
			// and the load goes on without animations for it.
			if(BundleData.TimeLineData.TryGetValue(context.SerializedStepId, out var timeLineData))
			{
				try
				{
					await timeLineBuilder.Build(scopeSDK, timeLineData, ExtensionDataVersion);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			else
			{
				Debug.LogWarning($"No timeline found for step {context.SerializedStepId}");
			}
		}

		private async Task BuildUnityCameras(GLTFSceneLoadContext context)
		{
			var root = gltfSceneImporter.GetRoot();
			Debug.Log($"BuildUnityCameras == iterating {context.SceneNodes} nodes to check for cameras");
			foreach (var nodeIndex in context.SceneNodes)
			{
				// Indexes glTF nodes by the scene's node indices. A node's camera Id indexes
				// root.Cameras and is also wrapped as the CameraId passed to the builder.
				var node = root.Nodes[nodeIndex];
				if (node.Camera != null)
				{

					var camera = root.Cameras[node.Camera.Id];
					await cameraBuilder.BuildAsync(nodeIndex, camera, new CameraId(node.Camera.Id));
				}
			}
		}
		
		private async Task BuildInteractiveModeCameras(GLTFSceneLoadContext context)
		{
			// Skips both the importer root lookup and the builder when there are no camera extras.
			if (BundleData.CameraExtras == null || BundleData.CameraExtras.Count == 0)
			{
				return;
			}
			var root = gltfSceneImporter.GetRoot();
			try
			{
				await interactiveModeCameraBuilder.BuildAsync(root, context.RuntimeStepId, BundleData.CameraExtras);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		/// <summary>
		/// Overrides the base geometry step with an empty coroutine, so this loader does no
		/// geometry deserialization at that point.
		/// </summary>
		protected override IEnumerator DeserializeGeometryFromGLTF(ILoadProgress a)
		{

			yield break;
		}

		private Task BuildDataConnections()
		{
			// Connects only when IoT data exists and has a non-empty server address. A connection
			// failure is logged and the load continues.
			if (BundleData.IoTData != null && !string.IsNullOrEmpty(BundleData.IoTData.ServerAddress))
			{
				try
				{
					iotDataService.Connect(BundleData.IoTData.ServerAddress, BundleData.IoTData.SubscriptionKeys);
				}
				catch(Exception e)
				{
					Debug.LogException(e);
				}
			}
			return Task.CompletedTask;
		}

		private async Task BuildStepConditionsAsync(GLTFSceneLoadContext context)
		{
			// Conditions are keyed by serialized step ID and built one at a time, each guarded so
			// one failure does not stop the rest.
			if (BundleData.StepConditions != null && BundleData.StepConditions.TryGetValue(context.SerializedStepId, out var conditionsData))
			{
				foreach (var condition in conditionsData)
				{
					try
					{
						await stepConditionalBuilder.BuildAsync(condition, context.SerializedStepId);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
		}

		/// <summary>
		/// A bundle without attachments reports full progress at once. Otherwise each attachment is
		/// worth 1 divided by the total count across all keys. For example, key A with 3
		/// attachments and key B with 1 gives 0.25 each. If one of A's copies fails, progress rises
		/// by 0.25 right away, and the builder receives A's other 2 attachments together with the
		/// 0.25 weight.
		/// </summary>
		private async Task BuildAttachments(ILoadProgress progress)
		{
			if (BundleData.AttachmentsData == null)
			{
				progress.Progress = 1.0f;
				return;
			}

			try
			{
				var numAttachments = BundleData.AttachmentsData.SelectMany(x => x.Value).Count();
				var attachmentWeight = 1.0f / numAttachments;
				foreach (var kvp in BundleData.AttachmentsData)
				{
					var successfullyCopiedAttachments = new List<AttachmentData>();
					//First we need to copy all the attachments from the export folder to the scope internal folder manually as this
					// is effectively an unpacked zip bundle
					foreach(var attachment in kvp.Value)
					{
						try
						{
							// Bundle files are addressed as directory/assetId.extension, and the
							// same target path mapping as the other bundle assets decides the
							// destination.
							var sourcePath = $"{bundleDirectoryProvider.BundleDirectory}/{attachment.AssetId}.{attachment.Extension}";
							var destPath = assetFileManager.GetFileTargetPath(sourcePath);
							if (!fileSystem.FileExists(destPath))
							{
								await fileSystem.CopyFileAsync(sourcePath, destPath, overwrite: true);
							}

							// An attachment whose target already exists counts as copied without
							// copying again.
							successfullyCopiedAttachments.Add(attachment);
						}
						catch(Exception e)
						{
							Debug.LogException(e);
							progress.Progress += attachmentWeight;
						}
					}

					if (successfullyCopiedAttachments.Count > 0)
					{
						// Keys whose copies all failed are skipped. An exception from the builder
						// reaches the outer catch and stops the remaining keys.
						await attachmentsBuilder.Build(successfullyCopiedAttachments, kvp.Key, attachmentWeight, progress);
					}
				}
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	#endregion
}

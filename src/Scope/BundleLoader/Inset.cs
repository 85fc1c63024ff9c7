/*
 * Builds one inset of a step's UI from a component JSON object shared by all insets, in two
 * phases. The constructor reads keys prefixed with the inset id to get type, anchor and height,
 * then only the asset ids that type uses. Initialize must run afterwards: it resolves those ids
 * into a video path, a sprite and a camera through the supplied dependencies, and finally
 * InitializeAction picks the click action for the type. Members a type does not use keep their
 * defaults, such as null ids and an empty Guid.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Scope.Core;
using System;
using System.Threading.Tasks;
using Scope.BundleLoader.Components;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Scope.BundleLoader
{
	public class Inset : IInset
	{
		public int Id { get; }

		public bool Visible => InsetType != InsetType.Invisible;
		public InsetType InsetType { get; }
		public string TitleTemplate { get; }

		public AssetId ImageId { get; }
		public Sprite Image { get; private set; }

		public AssetId VideoId { get; }
		public string VideoPath { get; private set; }

		public AssetId AudioId { get; }

		public Camera Camera { get; private set; }

		public Guid Step { get; }
		public CameraId CameraId { get; }
		public string Url { get; }

		public InsetAnchor Anchor { get; }
		public float Height { get; }

		public IStepUIAction Action { get; internal set; }

		public IUIVariables UIVariables { get; private set; }

		public Inset(JObject componentData, int insetId)
		{
			Id = insetId;

			// Each key carries the inset id, e.g. id 2 reads "inset 2 type"; a missing type falls
			// back to Invisible, which parses nothing further.
			InsetType = componentData.ParseValue(
				$"inset {insetId} type",
				InsetType.Invisible);

			Anchor = componentData.ParseValue(
				$"inset {insetId} anchor",
				InsetAnchor.Center);

			Height = componentData.ParseValue(
				$"inset {insetId} height",
				100.0f);

			// Step, Video, Audio and Url also read an image id, which Initialize turns into a
			// sprite; Camera reads a title template instead of an image.
			switch (InsetType)
			{
				case InsetType.Image:
					ImageId = componentData.ParseClass<AssetId>(
						$"inset {insetId} image");
					break;

				case InsetType.Step:
					Step = componentData.ParseGuid(
						$"inset {insetId} step");

					ImageId = componentData.ParseClass<AssetId>(
						$"inset {insetId} image");
					break;

				case InsetType.Video:
					VideoId = componentData.ParseClass<AssetId>(
						$"inset {insetId} video");

					ImageId = componentData.ParseClass<AssetId>(
						$"inset {insetId} image");
					break;

				case InsetType.Audio:
					AudioId = componentData.ParseClass<AssetId>(
						$"inset {insetId} audio");

					ImageId = componentData.ParseClass<AssetId>(
						$"inset {insetId} image");
					break;

				case InsetType.Url:
					// A missing url becomes an empty string, which InitializeAction treats as
					// having no action.
					Url = componentData.ParseClass<string>(
						$"inset {insetId} url",
						string.Empty);

					ImageId = componentData.ParseClass<AssetId>(
						$"inset {insetId} image");
					break;

				case InsetType.Camera:
					CameraId = componentData.ParseClass<CameraId>(
						$"inset {insetId} camera");

					var title = componentData.ParseClass(
						$"inset {insetId} title",
						string.Empty);

					TitleTemplate = title;
					break;

				case InsetType.Invisible:
					break;

				default:
					// Reached only for an InsetType value outside the cases above.
					throw new NotImplementedException($"Unexpected inset type {InsetType}");
			}
		}

		/// <summary>
		/// Loads are awaited one after another: video path, then sprite, then camera, and the
		/// action is chosen last.
		/// </summary>
		public async Task Initialize(StepUIComponentDependencies initializationData)
		{
			UIVariables = initializationData.UIVariables;

			// A null or invalid id skips the load, leaving VideoPath null; the same holds for the
			// image below.
			if (VideoId != null && VideoId.Valid)
			{
				VideoPath = await initializationData.AssetFilePathProvider.LoadAssetAsync(VideoId);
			}

			if (ImageId != null && ImageId.Valid)
			{
				Image = await initializationData.SpriteLoader.LoadAssetAsync(ImageId);
			}

			if (CameraId != null)
			{
				// A camera already in the lookup is reused; otherwise the builder makes one. If
				// both give null, Camera stays null and only a warning is logged.
				if (!initializationData.CameraLookup.TryGetValue(CameraId, out var cameraObject))
				{
					cameraObject = await initializationData.CameraBuilder.BuildAsync(CameraId);
				}

				if (cameraObject != null)
				{
					// The inset camera should only render the inset assets.
					// Inset assets live on a special layer.
					cameraObject.cullingMask = InsetCameraControllerSerializer.InsetCameraCullingMask;
					Camera = cameraObject;
				}
				else
				{
					Debug.LogWarning($"Could not find Camera with id {CameraId} for inset with id {Id}");
				}
			}

			InitializeAction(initializationData);
		}

		private void InitializeAction(StepUIComponentDependencies initializationData)
		{
			switch (InsetType)
			{
				case InsetType.Step:
					// The action is set only when the step guid is non-empty and resolves in the
					// lookup; otherwise Action stays null.
					if (Step != Guid.Empty &&
						initializationData.StepLookup.TryGetScopeFlowStep(Step, out var step))
					{
						Action = new GoToStepAction(step.ID);
						// Records a link from the owning step, StepID, to the target step.
						initializationData.StepLookup.AddStepLink(initializationData.StepID, step.ID);
					}
					break;

				case InsetType.Video:
					if (VideoId != null && VideoId.Valid)
					{
						Action = new PlayVideoAction(Id);
					}
					break;

				case InsetType.Audio:
					if (AudioId != null && AudioId.Valid)
					{
						Action = new PlayAudioAction(Id);
					}
					break;

				case InsetType.Url:
					// An empty url, the constructor default, gives no action.
					if (!Url.IsNullOrEmpty())
					{
						Action = new OpenUrlAction(Url);
					}
					break;

				// These types never get an action.
				case InsetType.Invisible:
				case InsetType.Image:
				case InsetType.Camera:
					break;

				default:
					throw new NotImplementedException($"Unexpected inset type {InsetType}");
			}
		}

		/// <summary>
		/// Does nothing; InsetCollectionComponent still calls it for each inset.
		/// </summary>
		public void CleanUp()
		{
		}
	}
}

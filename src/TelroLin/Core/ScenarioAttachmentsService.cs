/*
 * Keeps scenario attachments grouped by step ID. Each time the bound SDK finishes processing a
 * step, it publishes the current step's list through AvailableAttachments and
 * OnAvailableAttachmentsChanged. The constructor subscribes to SDK activation and binds to the
 * current SDK, and CleanUp removes both subscriptions. Small image attachments get thumbnails from
 * the texture loader, and other attachments get them from ThumbnailMap. Launching uses the first
 * strategy that accepts the attachment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Scope;
using Scope.BundleLoader;
using Scope.Core;
using UnityEngine;

namespace TelroLin.Core
{
	public class ScenarioAttachmentsService : IScenarioAttachmentsService, IServiceImplementer
	{
		public event EventHandler<ScenarioAttachmentsChangedEventArgs> OnAvailableAttachmentsChanged;
		public event EventHandler<ScenarioAttachmentLaunchedEventArgs> OnScenarioAttachmentLaunched;
		
		private readonly IScopeSDKManager sdkManager;
		private readonly ITextureLoader textureLoader;
		private readonly IEnumerable<ILaunchAttachmentStrategy> launchStrategies;
		private IScopeSDK sdk;
		public IThumbnailImageMap ThumbnailMap { get; set; }
		
		public IEnumerable<ScenarioAttachment> AvailableAttachments { get; private set; } = Enumerable.Empty<ScenarioAttachment>();
		/// <summary>
		/// Maps a step ID to its attachments in the order they were added; adding the same
		/// attachment twice lists it twice.
		/// </summary>
		private readonly Dictionary<int, List<ScenarioAttachment>> attachmentStepLookup = new Dictionary<int, List<ScenarioAttachment>>();
		/// <summary>
		/// Remembers the AssetId made for each attachment; Clear empties it but CleanUp does not.
		/// </summary>
		private readonly Dictionary<ScenarioAttachment, AssetId> assetIdLookup= new Dictionary<ScenarioAttachment, AssetId>();

		/// <summary>
		/// Attachments larger than 2,500,000 bytes are never treated as image thumbnails, and
		/// exactly this size still qualifies; the value is static, so a change affects every
		/// instance.
		/// </summary>
		public static int MAXIMUM_THUMBNAIL_SIZE_BYTES = 2500000; 
		/// <summary>
		/// Lets Refresh publish an empty list once when leaving a step that had attachments, rather
		/// than on every step without any.
		/// </summary>
		private bool hadAttachments;

		private static readonly string[] IMAGE_EXTENSIONS = new string[]
		{
			"bmp",
			"jpg",
			"jpeg",
			"png"
		};

		public ScenarioAttachmentsService(IScopeSDKManager sdkManager, ITextureLoader textureLoader, IEnumerable<ILaunchAttachmentStrategy> launchStrategies)
		{
			this.sdkManager = sdkManager ?? throw new ArgumentNullException(nameof(sdkManager));
			this.textureLoader = textureLoader ?? throw new ArgumentNullException(nameof(textureLoader));
			this.launchStrategies = launchStrategies ?? throw new ArgumentNullException(nameof(launchStrategies));
			
			sdkManager.OnScopeSDKActivated += OnScopeSdkActivated;
			BindToSdk(sdkManager.Sdk);
		}

		/// <summary>
		/// This method does not call Refresh, so new entries appear only after the next step
		/// processing or Refresh. Thumbnails load one after another, and their textures are
		/// discarded here.
		/// </summary>
		public async Task AddAttachmentsAsync(params ScenarioAttachment[] attachments)
		{
			foreach (var attachment in attachments)
			{
				if (!attachmentStepLookup.TryGetValue(attachment.StepId, out List<ScenarioAttachment> stepAttachments))
				{
					stepAttachments = new List<ScenarioAttachment>();
					attachmentStepLookup.Add(attachment.StepId, stepAttachments);
				}
				
				stepAttachments.Add(attachment);

				if (IsThumbnailCachable(attachment))
				{
					await LoadThumbnailAndCache(attachment);
				}
			}
		}

		public async Task<Texture2D> GetThumbnailAsync(ScenarioAttachment attachment)
		{
			try
			{
				// This exception is caught below, so a missing map yields null from
				// ThumbnailMap?.GetDefaultImage().
				if (ThumbnailMap == null) throw new InvalidOperationException("Thumbnail image map is not set");
				
				if (IsThumbnailCachable(attachment))
				{
					return await LoadThumbnailAndCache(attachment);
				}
				return ThumbnailMap.GetImageFor(attachment.AssetPath);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
				return ThumbnailMap?.GetDefaultImage();
			}
		}

		private async Task<Texture2D> LoadThumbnailAndCache(ScenarioAttachment attachment)
		{
			// Scenario attachments pasthroughs do not use fully qualified asset paths
			var filenameOnly = Path.GetFileNameWithoutExtension(attachment.AssetPath);

			if (!assetIdLookup.TryGetValue(attachment, out AssetId assetId))
			{
				// Only the AssetId is remembered, and the texture is always requested again; for
				// example, AssetPath "manuals/wiring.png" gives AssetId("wiring").
				assetId = new AssetId(filenameOnly);
				assetIdLookup[attachment] = assetId;
			}
			
			return await LoadImage(assetId);
		}

		public async Task LaunchAttachmentAsync(ScenarioAttachment attachment)
		{
			// The order of launchStrategies decides which one runs:
			// ExternalAppLaunchAttachmentStrategy accepts everything, so no strategy after it is
			// ever reached.
			var strategy = launchStrategies.FirstOrDefault(x => x.CanOpen(attachment));
			if (strategy == null)
			{
				Debug.Log($"No strategy available to launch {attachment.Filename}");
				return;
			}
			// The launched event fires only when the strategy reports success.
			if (await strategy.OpenAsync(attachment))
			{
				OnScenarioAttachmentLaunched?.Invoke(this, new ScenarioAttachmentLaunchedEventArgs(attachment));
			}
		}

		/// <summary>
		/// Unlike Clear, this raises no change event and keeps assetIdLookup.
		/// </summary>
		public void CleanUp()
		{
			sdkManager.OnScopeSDKActivated -= OnScopeSdkActivated;
			if (sdk != null)
			{
				sdk.PostStepProcessing -= OnPostStepProcessing;
			}
			attachmentStepLookup.Clear();
			AvailableAttachments = Enumerable.Empty<ScenarioAttachment>();
		}

		public void Clear()
		{
			assetIdLookup.Clear();
			attachmentStepLookup.Clear();
			AvailableAttachments = Enumerable.Empty<ScenarioAttachment>();
			Refresh();
		}

		private void OnScopeSdkActivated(object sender, ScopeSDKActivationEventArgs e)
		{
			BindToSdk(e.ScopeSDK);
		}

		/// <summary>
		/// Unsubscribing from the old SDK first stops a replaced SDK from still triggering Refresh,
		/// and a null SDK leaves the service unbound.
		/// </summary>
		private void BindToSdk(IScopeSDK newSdk)
		{
			if (sdk != null)
			{
				sdk.PostStepProcessing -= OnPostStepProcessing;
			}
			sdk = newSdk;
			if (sdk != null)
			{
				sdk.PostStepProcessing += OnPostStepProcessing;
			}
		}

		private void OnPostStepProcessing(object sender, PostStepProcessingEventArgs e)
		{
			Refresh();
		}

		/// <summary>
		/// Step 5 with two attachments publishes them; moving to step 6 with none publishes one
		/// empty list; step 7 with none publishes nothing. The published list is the live lookup
		/// list, so later additions to that step show up in it.
		/// </summary>
		public void Refresh()
		{
			if (sdk == null) return;
			
			var currentStepId = sdk.scopeFlow.CurrentStep.ID;
			if (attachmentStepLookup.TryGetValue(currentStepId, out List<ScenarioAttachment> attachments))
			{
				hadAttachments = true;
				AvailableAttachments = attachments;
				OnAvailableAttachmentsChanged?.Invoke(this, new ScenarioAttachmentsChangedEventArgs(attachments));
			}
			else if (hadAttachments)
			{
				hadAttachments = false;
				AvailableAttachments = Enumerable.Empty<ScenarioAttachment>();
				OnAvailableAttachmentsChanged?.Invoke(this, new ScenarioAttachmentsChangedEventArgs(Enumerable.Empty<ScenarioAttachment>()));
			}
		}
		
		/// <summary>
		/// Failures are logged and turned into null, so thumbnail callers see a missing texture
		/// instead of an exception.
		/// </summary>
		private async Task<Texture2D> LoadImage(AssetId assetId)
		{
			try
			{
				return await textureLoader.LoadTextureAsync(assetId, true);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
				return null;
			}
		}

		public bool ShouldLoadExternally(ScenarioAttachment attachment)
		{
			return !string.IsNullOrEmpty(attachment.AssetPath) && IsThumbnailCachable(attachment);
		}
		
		private bool IsThumbnailCachable(ScenarioAttachment attachment)
		{
			if (attachment.Size > MAXIMUM_THUMBNAIL_SIZE_BYTES) return false;
			
			// "Photo.JPG" becomes "jpg" and matches, while "scan.tiff" does not.
			var extension = Path.GetExtension(attachment.AssetPath).TrimStart('.').ToLower();
			return IMAGE_EXTENSIONS.Contains(extension);
		}
	}
}

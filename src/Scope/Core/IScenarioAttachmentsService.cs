using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.Core
{
	/// <summary>
	/// Supports adding and launching/executing Attachments of different media types (Document, URL, Scenario).
	/// Requires an <see cref="IThumbnailImageMap"/> to associate file types with thumbnail images.
	/// </summary>
	/// <remarks>
	/// As an IService it it assumed that the service can persist across multiple scene loads and that any IThumbnailImageMap
	/// instance reference will have already been set.
	/// </remarks>
	public interface IScenarioAttachmentsService : IService
	{
		/// <summary>
		/// Changes to this list are announced through OnAvailableAttachmentsChanged.
		/// </summary>
		IEnumerable<ScenarioAttachment> AvailableAttachments { get; }
		/// <summary>
		/// Must be set before thumbnails are requested.
		/// </summary>
		IThumbnailImageMap ThumbnailMap { get; set; }

		event EventHandler<ScenarioAttachmentsChangedEventArgs> OnAvailableAttachmentsChanged;
		event EventHandler<ScenarioAttachmentLaunchedEventArgs> OnScenarioAttachmentLaunched;

		/// <summary>
		/// Accepts any number of attachments in one call.
		/// </summary>
		Task AddAttachmentsAsync(params ScenarioAttachment[] attachments);
		Task<Texture2D> GetThumbnailAsync(ScenarioAttachment attachment);
		Task LaunchAttachmentAsync(ScenarioAttachment attachment);
		/// <summary>
		/// Refresh reloads attachments, while Clear removes all of them.
		/// </summary>
		void Refresh();
		void Clear();
	}
}

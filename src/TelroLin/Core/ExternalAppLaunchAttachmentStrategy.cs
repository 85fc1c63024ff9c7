/*
 * Opens any attachment in an external app after showing the leaving-app warning. The native viewer
 * runs only if the user picks ViewDocument.
 */
using System;
using System.Threading.Tasks;
using Scope.Core;
using Scope.Core.DocumentViewer;

namespace TelroLin.Core
{
	public class ExternalAppLaunchAttachmentStrategy : ILaunchAttachmentStrategy
	{
		private IFileViewer nativeViewer;
		private ILeavingAppWarningProvider warningProvider;

		public ExternalAppLaunchAttachmentStrategy(ILeavingAppWarningProvider warningProvider, IFileViewer nativeViewer)
		{
			this.nativeViewer = nativeViewer ?? throw new ArgumentNullException(nameof(nativeViewer));
			this.warningProvider = warningProvider ?? throw new ArgumentNullException(nameof(warningProvider));
		}

		public async Task<bool> OpenAsync(ScenarioAttachment attachment)
		{
			// The && short-circuits, so a declined warning returns false without calling the
			// viewer; a true result needs both a confirmed warning and a successful view.
			return await WarnUser() && await nativeViewer.ViewDocument(attachment.AssetPath);
		}

		private async Task<bool> WarnUser()
		{
			return await warningProvider.ShowWarning() == LeavingAppWarningResult.ViewDocument;
		}

		public bool CanOpen(ScenarioAttachment attachment)
		{
			// We don't know what this document is
			// so always try to open it externally
			return true;
		}
	}
}

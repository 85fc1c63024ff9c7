/*
 * Holds the document references chosen in a file dialog, passed in as a params list.
 */
using Scope.Core.DocumentViewer;

namespace Scope.Core.UI
{
	public class FileDialogSelection
	{
		public IDocumentReference[] FileReferences;

		public FileDialogSelection(params IDocumentReference[] FileReferences)
		{
			this.FileReferences = FileReferences;
		}
	}
}

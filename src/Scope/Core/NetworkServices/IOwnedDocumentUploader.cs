/*
 * Uploads the document described by an owned-document descriptor as an awaitable task and reports
 * DocumentUploadProgress through an event.
 */
using Scope.Core.DocumentViewer;
using Scope.WebModels;
using System;
using System.Threading.Tasks;

namespace Scope.Core.NetworkServices
{
    public interface IOwnedDocumentUploader: IService
    {
        event EventHandler<DocumentUploadProgress> UploadProgressUpdated;
        Task UploadDocument(IOwnedDocumentDescriptor descriptor);
    }
}

/*
 * Handle to a document: name, extension, path and validity are read synchronously, while size and
 * contents load as tasks.
 */
using System.Threading.Tasks;

namespace Scope.Core.DocumentViewer
{
  public interface IDocumentReference
  {
    string            GetName();
    string            GetExtension();
    bool              IsReferenceValid();
    Task<FileSize>    GetSize();
    Task<byte[]>      ReadBytes();
    string            GetPath();
  }
}

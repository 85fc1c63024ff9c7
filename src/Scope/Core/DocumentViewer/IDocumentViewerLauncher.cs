/*
 * Service that asynchronously opens a viewer for a document descriptor.
 */
using System.Threading.Tasks;

namespace Scope.Core.DocumentViewer
{
  public interface IDocumentViewerLauncher : IService
  {
    Task Launch( IDocumentDescriptor document );
  }
}

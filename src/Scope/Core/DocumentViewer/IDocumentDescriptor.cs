/*
 * A document's name, extension and file reference, plus an async factory that turns a path into a
 * reference.
 */
namespace Scope.Core.DocumentViewer
{
  public delegate System.Threading.Tasks.Task<IDocumentReference> DocumentFactory( string path );

  public interface IDocumentDescriptor
  {
    string Name { get; }
    string Extension { get; }
    IDocumentReference FileReference { get; }
  }
}

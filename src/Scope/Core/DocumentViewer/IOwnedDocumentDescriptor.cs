/*
 * A document descriptor that also carries a permalink to its owning user.
 */
namespace Scope.Core.DocumentViewer
{
  public interface IOwnedDocumentDescriptor : IDocumentDescriptor
  {
    UserPermaLink Owner { get; }
  }
}

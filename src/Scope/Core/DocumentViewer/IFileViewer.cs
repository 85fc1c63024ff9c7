using System.Threading.Tasks;

namespace Scope.Core.DocumentViewer
{
  /// <summary>
  /// A service that can open and display a filepath to provide common support
  /// for various documents accessible to the platform via the filepath.
  /// </summary>
  public interface IFileViewer : IService, IServiceImplementer
  {
    /// <summary>
    /// Two overloads take either a path or a reference. The bool result reports whether the
    /// document was shown.
    /// </summary>
    Task<bool> ViewDocument( string path );
    Task<bool> ViewDocument( IDocumentReference documentReference );
  }
}

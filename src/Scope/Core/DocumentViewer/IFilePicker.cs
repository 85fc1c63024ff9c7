using System.Collections.Generic;
using System.Threading.Tasks;

namespace Scope.Core.DocumentViewer
{
  /// <summary>
  /// Provides a cross platform way to select a file from the device.
  /// </summary>
  public interface IFilePicker
  {
    /// <summary>
    /// May return an empty array when the user picks nothing.
    /// </summary>
    Task<IDocumentReference[]>  SelectFilePaths( string title, IEnumerable<FileExtension> extensions );
  }
}

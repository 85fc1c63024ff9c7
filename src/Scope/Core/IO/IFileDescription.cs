namespace Scope.Core.IO
{
  /// <summary>
  /// Describes an File for interactions and creation by the platform.
  /// </summary>
  /// <remarks>
  /// Made into an interface to support platform differences between the location of files.
  /// </remarks>
  public interface IFileDescription
  {
    string                FullName { get; }
    string                Name { get; }
    /// <summary>
    /// Directory gives the containing directory of the file.
    /// </summary>
    IDirectoryDecription  Directory { get; }
    void                  Delete();
  }
}

namespace Scope.Core.IO
{
  /// <summary>
  /// Describes an Directory for interactions and creation by the platform.
  /// </summary>
  /// <remarks>
  /// Made into an interface to support platform differences between the location of directories.
  /// </remarks>
  public interface IDirectoryDecription
  {
    string FullName { get; }
    string Name { get; }
    /// <summary>
    /// Parent allows walking up the directory tree.
    /// </summary>
    IDirectoryDecription Parent { get; }
    IFileDescription[]	GetFiles();
    /// <summary>
    /// The pattern filters the returned files.
    /// </summary>
    IFileDescription[]	GetFiles( string pattern );
    IDirectoryDecription[]	GetDirectories();
    /// <summary>
    /// Pass recursive as true to delete a directory that still has contents.
    /// </summary>
    void                  Delete( bool recursive );
  }
}

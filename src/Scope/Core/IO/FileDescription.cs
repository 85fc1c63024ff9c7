/*
 * Wraps a FileInfo behind IFileDescription and forwards name, path and delete calls. Directory
 * builds a new DirectoryDecription around the parent on each access.
 */
using System.IO;

namespace Scope.Core.IO
{
  public class FileDescription : IFileDescription
  {
    private FileInfo file;

    public FileDescription(FileInfo inputFile)
    {
      this.file = inputFile;
    }
    
    public string FullName => file.FullName;

    public string Name => file.Name;

    public IDirectoryDecription Directory => new DirectoryDecription(file.Directory);

    public void Delete()
    {
      file.Delete();
    }
  }
} // namespace Scope.Core.IO

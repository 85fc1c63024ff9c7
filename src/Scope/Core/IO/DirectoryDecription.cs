/*
 * Wraps a DirectoryInfo behind IDirectoryDecription and forwards each call to it. Returned files
 * and subdirectories are wrapped in new FileDescription and DirectoryDecription objects.
 */
using System.IO;
using System.Linq;

namespace Scope.Core.IO
{
  public class DirectoryDecription : IDirectoryDecription
  {
    private DirectoryInfo dir;

    public DirectoryDecription(DirectoryInfo inputDir)
    {
      dir = inputDir;
    }

    public string FullName => dir.FullName;

    public string Name => dir.Name;

    /// <summary>
    /// Builds a new wrapper on each access. At a root directory DirectoryInfo.Parent is null, so
    /// the wrapper holds null.
    /// </summary>
    public IDirectoryDecription Parent => new DirectoryDecription(dir.Parent);

    public IFileDescription[] GetFiles(string pattern)
    {
      IFileDescription[] files = dir.GetFiles(pattern).Select((file) =>
      {
        return new FileDescription(file);
      }).ToArray();

      return files;
    }

    public IFileDescription[] GetFiles()
    {
      IFileDescription[] files = dir.GetFiles().Select((file) =>
      {
        return new FileDescription(file);
      }).ToArray();

      return files;
    }


    public IDirectoryDecription[] GetDirectories()
    {
      IDirectoryDecription[] dirs = this.dir.GetDirectories().Select((dir) =>
      {
        return new DirectoryDecription(dir);        
      }).ToArray();

      return dirs;
    }

    /// <summary>
    /// With recursive false, DirectoryInfo.Delete throws IOException if the directory is not empty.
    /// </summary>
    public void Delete(bool recursive)
    {
      this.dir.Delete(recursive);
    }
  }
} // namespace Scope.Core.IO

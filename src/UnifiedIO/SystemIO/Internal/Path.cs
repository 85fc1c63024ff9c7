/*
 * Resolves app-relative paths under Unity's persistent data folder.
 */
namespace UnifiedIO.SystemIO.Internal
{
    public static class Path
    {
        public static string GetFullPath(string path)
        {
            // A leading slash would make Path.Combine treat the path as rooted and drop
            // BaseFolder.
            if (path.StartsWith("/") || path.StartsWith("\\"))
            {
                path = path.Substring(1);
            }
            return System.IO.Path.Combine(BaseFolder, path);
        }

        public static string BaseFolder = UnityEngine.Application.persistentDataPath;
    }
}

// Stand-in for the cross-platform file library (UnifiedIO): File and Directory over System.IO.
// Paths are taken relative to the app's base folder, resolved by the project's own
// UnifiedIO.SystemIO.Internal.Path.GetFullPath (so the full paths the project hands out match the files).
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnifiedIO
{
    internal static class Paths
    {
        private static Func<string, string> resolve;

        public static string Full(string path)
        {
            if (resolve == null)
            {
                MethodInfo m = AppDomain.CurrentDomain.GetAssemblies()
                    .Select(a => a.GetType("UnifiedIO.SystemIO.Internal.Path")).FirstOrDefault(t => t != null)
                    ?.GetMethod("GetFullPath", new[] { typeof(string) });
                resolve = m != null ? (Func<string, string>)Delegate.CreateDelegate(typeof(Func<string, string>), m)
                    : p => System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, p.TrimStart('/', '\\'));
            }
            return resolve(path);
        }

        public static string WithParent(string path)
        {
            string full = Full(path);
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(full));
            return full;
        }
    }

    public static class File
    {
        public static bool Exists(string path) => System.IO.File.Exists(Paths.Full(path));
        public static byte[] ReadBytes(string path) => System.IO.File.ReadAllBytes(Paths.Full(path));
        public static void WriteBytes(string path, byte[] bytes) => System.IO.File.WriteAllBytes(Paths.WithParent(path), bytes);
        public static FileStream GetReadStream(string path) => System.IO.File.OpenRead(Paths.Full(path));
        public static FileStream GetWriteStream(string path) => System.IO.File.Create(Paths.WithParent(path));
        public static void Delete(string path) => System.IO.File.Delete(Paths.Full(path));
        public static void Copy(string source, string destination) =>
            System.IO.File.Copy(Paths.Full(source), Paths.WithParent(destination), true);
    }

    public static class Directory
    {
        public static bool Exists(string path) => System.IO.Directory.Exists(Paths.Full(path));
        public static void Create(string path) => System.IO.Directory.CreateDirectory(Paths.Full(path));

        /// <summary>Deletes the files and folders inside the folder, keeping the folder itself.</summary>
        public static void DeleteContents(string path)
        {
            var dir = new DirectoryInfo(Paths.Full(path));
            if (!dir.Exists) return;
            foreach (FileInfo f in dir.GetFiles()) f.Delete();
            foreach (DirectoryInfo d in dir.GetDirectories()) d.Delete(true);
        }
    }
}

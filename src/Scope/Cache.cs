/*
 * Keeps a per-user file cache on disk, indexed by a JSON object that maps each key to a relative
 * file path and a version number. A key is the lowercased username plus the URI with its
 * user_token parameters removed. The index is loaded lazily on first access through Data and
 * rewritten to CACHE_LOCATION after every store and after Clear. Store methods write the payload
 * to a new file, delete the file the key pointed to before, and then update and save the index.
 * Read methods first call Contains, which requires both the index entry and its file to exist.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Security.Principal;
using Scope.Core;
using System.IO;
using Object = UnityEngine.Object;
using System.Threading.Tasks;
using UnifiedIO;
using File = UnifiedIO.File;
using Directory = UnifiedIO.Directory;



using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Scope
{
    public static class Cache
    {
        public static string CACHE_LOCATION { get; } = FileHelper.LibraryPath("cache.json");

        private const string PATH = "path";
        private const string VERSION = "version";
        private static JObject data = null;
		/// <summary>
		/// Load always assigns a non-null object, so after the first access this never returns null
		/// until Unload resets the field.
		/// </summary>
		private static JObject Data
		{
			get
            {
                if (data == null)
                {
                    Load();
                }
				return data;
			}
		}

        /// <summary>
        /// Removes each "&amp;user_token=..." segment, so the same resource fetched with different
        /// tokens shares one entry: user "bob" and uri "h/x?a=1&amp;user_token=abc" give the key
        /// "bobh/x?a=1".
        /// </summary>
        private static string GetTokenFreeKey(string user, string uri)
        {
            System.Text.RegularExpressions.Regex fragmentExtractor = new System.Text.RegularExpressions.Regex(@"&user_token=.*?(&|\z)"); // Matches & and following anything
            return user + fragmentExtractor.Replace(uri, "");
        }
        
        public static JObject GetDocument(IUser user, string uri)
        {
            byte[] bytes = GetBytes(user, uri);
            // Returns null when nothing is cached, and the parse throws if the stored bytes are
            // not a JSON object.
            return bytes == null ? null : JObject.Parse(new System.Text.UTF8Encoding(true).GetString(bytes));
        }
        public static JArray GetDocumentSet(IUser user, string uri)
        {
            byte[] bytes = GetBytes(user, uri);
            return bytes == null ? null : JArray.Parse(new System.Text.UTF8Encoding(true).GetString(bytes));
        }
        
        public static byte[] GetImageBytes(IUser user, string uri)
        {
            byte[] bytes = GetBytes(user, uri);
            return Data == null ? null : bytes;
        }

        /// <summary>
        /// Stored paths are relative to the library path, so they are resolved through
        /// FileHelper.LibraryPath on every read.
        /// </summary>
        public static byte[] GetBytes(IUser user, string uri)
        {
            if (user == null)
            {
                throw new System.NullReferenceException("User cannot be null");
            }
            
            if (Contains(user, uri))
            {
                string key = GetTokenFreeKey(user.Username.ToLower(), uri);
                return File.ReadBytes(FileHelper.LibraryPath((string)Data[key][PATH]));
            }
            return null;
        }

        /// <summary>
        /// Opens a read stream on the cached file and returns it without closing it, so the caller
        /// must dispose it.
        /// </summary>
        public static FileStream GetStream(IUser user, string uri)
        {
            if (user == null)
            {
                throw new System.NullReferenceException("User cannot be null");
            }
            
            if (Contains(user, uri))
            {
                string key = GetTokenFreeKey(user.Username.ToLower(), uri);
                return File.GetReadStream(FileHelper.LibraryPath((string)Data[key][PATH]));
            }
            return null;
        }

        /// <summary>
        /// Gives the absolute location of the cached file without opening it, or null when the
        /// entry or its file is missing.
        /// </summary>
        public static string GetStreamPath(IUser user, string uri)
        {
            if (user == null)
            {
                throw new System.NullReferenceException("User cannot be null");
            }

            if (Contains(user, uri))
            {
                string key = GetTokenFreeKey(user.Username.ToLower(), uri);
                return UnifiedIO.SystemIO.Internal.Path.GetFullPath(FileHelper.LibraryPath((string)Data[key][PATH]));
            }
            return null;
        }
        
        /// <summary>
        /// An index entry can outlive its file, so the file's existence is checked as well as the
        /// key.
        /// </summary>
        public static bool Contains(IUser user, string uri)
        {
            string key = GetTokenFreeKey(user.Username.ToLower(), uri);
            return KeyExists(key) && File.Exists(FileHelper.LibraryPath((string)Data[key][PATH]));
        }
        
        /// <summary>
        /// Entries stored without an explicit version have version 0, so they match only a request
        /// for version 0.
        /// </summary>
        public static bool ContainsVersion(IUser user, string uri, long version)
        {
            string key = GetTokenFreeKey(user.Username.ToLower(), uri);
            return KeyExists(key) && File.Exists(FileHelper.LibraryPath((string)Data[key][PATH])) && (long)Data[key][VERSION] == version;
        }

        /// <summary>
        /// The new file is written before the old one is deleted and before the index changes, so a
        /// failed write leaves the previous entry usable. Returns the absolute path of the new
        /// file.
        /// </summary>
        public static string CacheBytes(IUser user, string uri, byte[] bytes, long version = 0L)
        {
            if (user == null)
            {
                throw new System.NullReferenceException("User cannot be null");
            }
            EnsureUserCachePathExists(user);
            // The file name is the tick count plus a unique suffix, so a new file is written beside
            // the old one before the old one is removed, and two writes within one tick get distinct
            // names.
            string relative_path = Path.Combine(user.Username.ToLower(), DateTime.Now.Ticks.ToString() + "-" + Guid.NewGuid().ToString("N"));
            string filename = FileHelper.LibraryPath(relative_path);
            File.WriteBytes(filename, bytes);
            string key = GetTokenFreeKey(user.Username.ToLower(), uri);
            if(KeyExists(key) && File.Exists(FileHelper.LibraryPath((string)Data[key][PATH])))  // Cleaning
            {
                File.Delete(FileHelper.LibraryPath((string)Data[key][PATH]));
            }
            var sub_data = new JObject { {PATH, relative_path }, {VERSION, version } };
            Data[key] = sub_data;
            Save();
            return UnifiedIO.SystemIO.Internal.Path.GetFullPath(filename);
        }

        /// <summary>
        /// Follows the same write, delete, index and save order as CacheBytes.
        /// </summary>
        public static async Task<string> CacheStream(IUser user, string uri, Stream stream, long version = 0L)
        {
            if (user == null)
            {
                throw new System.NullReferenceException("User cannot be null");
            }
            EnsureUserCachePathExists(user);
            string relative_path = Path.Combine(user.Username.ToLower(), DateTime.Now.Ticks.ToString() + "-" + Guid.NewGuid().ToString("N"));
            string filename = FileHelper.LibraryPath(relative_path);
            using (Stream writer = File.GetWriteStream(filename))
            {
                if (!stream.CanSeek)
                {
                    throw new InvalidOperationException("Unable to seek to start of stream");
                }
                // Rewinding makes the copy include the whole stream whatever position the caller
                // left it at.
                stream.Seek(0, SeekOrigin.Begin);
                await stream.CopyToAsync(writer);
            }
            // The writer has been disposed by this point, so the file is complete before the index
            // points at it.
            string key = GetTokenFreeKey(user.Username.ToLower(), uri);
            if(KeyExists(key) && File.Exists(FileHelper.LibraryPath((string)Data[key][PATH])))  // Cleaning
            {
                File.Delete(FileHelper.LibraryPath((string)Data[key][PATH]));
            }
            var sub_data = new JObject { {PATH, relative_path }, {VERSION, version } };
            Data[key] = sub_data;
            Save();
            return UnifiedIO.SystemIO.Internal.Path.GetFullPath(filename);
        }

        /// <summary>
        /// A key counts as present only if its entry has a non-null path, even when the entry
        /// object itself exists.
        /// </summary>
        public static bool KeyExists(string key)
        {
            return Data[key] != null && (string)Data[key][PATH] != null;
        }

        /// <summary>
        /// Each user's files live in a directory named after the lowercased username. A failure is
        /// logged and then rethrown, so the store that called this is aborted.
        /// </summary>
        private static void EnsureUserCachePathExists(IUser user)
        {
            string filepath = FileHelper.LibraryPath(user.Username.ToLower());
            try
            {
                Directory.Create(filepath);
            }
            catch (Exception err)
            {
                Debug.LogError("Exception caught: " + err.Message);
                throw err;
            }
            
        }

        /// <summary>
        /// The whole index is serialized on every save, so a save costs time in proportion to the
        /// number of entries.
        /// </summary>
        private static void Save()
        {
            byte[] bytes = new System.Text.UTF8Encoding(true).GetBytes(Data.ToString()); // stored as json
            File.WriteBytes(CACHE_LOCATION, bytes);
        }

        /// <summary>
        /// Deletes every file that has a non-empty path in the index, then empties the index and
        /// saves it.
        /// </summary>
        public static void Clear()
        {
            var urls = Data.Properties().Select(p => (string)p.Value[PATH]).Where(p => !String.IsNullOrEmpty(p));
            foreach (string url in urls)
            {
                File.Delete(FileHelper.LibraryPath(url));
            }
            Data.RemoveAll();
            Save();
        }

        /// <summary>
        /// Stores the serialized text as UTF-8 bytes through CacheBytes, so GetDocument can parse
        /// it back.
        /// </summary>
        public static void CacheDocument(IUser user, string uri, JObject obj, long version = 0L)
        {
            byte[] bytes = new System.Text.UTF8Encoding(true).GetBytes(obj.ToString());
            CacheBytes(user, uri, bytes, version);
        }

        public static void CacheDocument(IUser user, string uri, JArray obj, long version = 0L)
        {
            byte[] bytes = new System.Text.UTF8Encoding(true).GetBytes(obj.ToString());
            CacheBytes(user, uri, bytes, version);
        }

        public static void CacheImageBytes(IUser user, string uri, byte[] bytes, long version = 0L)
        {
            CacheBytes(user, uri, bytes, version);
        }

        /// <summary>
        /// An unreadable or corrupt index is replaced by an empty one. The files it listed stay on
        /// disk unreferenced, and the file on disk keeps its old content until the next save.
        /// </summary>
        private static void Load()
        {
            if (File.Exists(CACHE_LOCATION))
            {
                try{
                    data = JObject.Parse(new System.Text.UTF8Encoding(true).GetString(File.ReadBytes(CACHE_LOCATION)));
                }
                catch(Exception){
                    Debug.LogWarning("Cache Failed to Load");
                    data = new JObject();
                }
            }
            else{
                data = new JObject();
            }
        }
        /// <summary>
        /// Every change is saved as it is made, so dropping the in-memory index loses nothing; the
        /// next access rereads the file.
        /// </summary>
        public static void Unload()
        {
            data = null;
        }

        /// <summary>
        /// Reads the field rather than Data, so calling it does not trigger a load.
        /// </summary>
        public static string ToString()
        {
            return data == null ? "Cache is not initialized" : Data.ToString();
        }

    }
}

/*
 * Extracts, searches and reads entries of zip archives using DotNetZip, with an optional password.
 * Each public method opens the file read-only, passes it to OpenAsZip, which sets the password
 * only when it is non-empty, and disposes both the stream and the zip before returning. Before
 * extraction, entry separators are normalised and every entry is checked to resolve under the
 * destination, so one bad entry aborts the whole extraction. ReadFileFromArchive turns
 * ZipException into FailedToReadZipFileException.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ionic.Zip;

namespace Scope {
    public class FailedToReadZipFileException : Exception {
        public FailedToReadZipFileException(string message, Exception innerException) : base(message, innerException) {
        }
    }
    
    public class Archivist : IArchivist {
        public async Task UnarchiveToDirectory(string path, string destinationPath, string password) {
            // Task.Run moves the blocking file work off the caller's thread; any exception thrown
            // there surfaces when the returned task is awaited.
            await Task.Run(() => UnarchiveToDirectorySync(path, destinationPath, password));
        }

        private void UnarchiveToDirectorySync(string path, string destinationPath, string password) {
            using (var s = new FileStream(path, FileMode.Open, FileAccess.Read)) {
                using (var zip = OpenAsZip(s, password)) {
                    // The entries are collected once so that the renaming loop and the checking
                    // loop work on the same set.
                    var entries = zip.Entries.ToArray();

                    // Required workaround for CodeEntryTool.exe 2021.5.4 because it generates mixed format for .scopezip archive file
                    // which can result in one of the directories not getting created, resulting in unzip error.
                    foreach (var entry in entries) {
                        // Both slash kinds end up as the platform separator; on Windows, for
                        // example, "a/b\c" becomes "a\b\c".
                        entry.FileName = entry.FileName.Replace('/', Path.DirectorySeparatorChar);
                        entry.FileName = entry.FileName.Replace('\\', Path.DirectorySeparatorChar);
                    }

                    var basePath = Path.GetFullPath(string.IsNullOrEmpty(destinationPath) ? "." : destinationPath);
                    // Every entry is checked before anything is written, so a rejected entry
                    // leaves the destination untouched.
                    foreach (var entry in entries) {
                        if (!IsInsideDirectory(basePath, entry.FileName)) {
                            throw new IOException("Archive entry " + entry.FileName + " resolves outside of " + destinationPath);
                        }
                    }

                    zip.ExtractAll(destinationPath, ExtractExistingFileAction.OverwriteSilently);
                }
            }
        }


        /// <summary>
        /// The match is an ordinal, case-sensitive substring test on the entry name as stored,
        /// without separator normalisation; the first hit returns true.
        /// </summary>
        public bool CheckForFileInArchive(string path, string filePattern, string password) {
            using (var s = new FileStream(path, FileMode.Open, FileAccess.Read)) {
                using (var zip = OpenAsZip(s, password)) {
                    foreach (var entry in zip) {
                        if (entry.FileName.Contains(filePattern)) {
                            return true;
                        }
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Only an exact name match is read; the result is null when no entry matches. ZipException
        /// is wrapped, but errors opening the FileStream propagate unchanged.
        /// </summary>
        public byte[] ReadFileFromArchive(string archivePath, string fileName, string password) {
            using (var s = new FileStream(archivePath, FileMode.Open, FileAccess.Read)) {
                try {
                    using (var zip = OpenAsZip(s, password)) {
                        foreach (var entry in zip) {
                            if (entry.FileName == fileName) {
                                using (var stream = new MemoryStream()) {
                                    entry.Extract(stream);
                                    return stream.ToArray();
                                }
                            }
                        }
                    }
                } catch (ZipException e) {
                    throw new FailedToReadZipFileException("Failed to unarchive zip file " + fileName, e);
                }
            }

            return null;
        }


        /// <summary>
        /// GetFullPath resolves ".." segments before the prefix test. For root "/data/out", the
        /// entry "a/b" gives "/data/out/a/b" and passes, while "../x" gives "/data/x" and fails.
        /// Appending the separator keeps "/data/outside" from matching "/data/out".
        /// </summary>
        private static bool IsInsideDirectory(string basePath, string entryName) {
            var root = basePath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var fullPath = Path.GetFullPath(Path.Combine(root + Path.DirectorySeparatorChar, entryName));
            return fullPath.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal)
                || string.Equals(fullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), root, StringComparison.Ordinal);
        }


        private ZipFile OpenAsZip(Stream stream, string password) {
            var zip = ZipFile.Read(stream);
            // IsNullOrEmpty here is the generic enumerable extension applied to the string's
            // characters. The caller owns the returned ZipFile and must dispose it.
            if (!password.IsNullOrEmpty()) {
                zip.Password = password;
            }

            return zip;
        }
    }
}

/*
 * Copies or moves a file into a destination folder without replacing existing files, and picks a
 * numbered name when the plain name is taken. MoveFile reuses CopyFile and deletes the source only
 * after the copy returns.
 */
using System.IO;

namespace Scope
{
    public class FileMover : IFileMover
    {
        public string CopyFile(string source, string destinationDir)
        {
            if(string.IsNullOrEmpty(source))
            {
                // Empty strings are rejected with the same ArgumentNullException as null.
                throw new System.ArgumentNullException("source");
            }
            if(string.IsNullOrEmpty(destinationDir))
            {
                throw new System.ArgumentNullException("destinationDir");
            }

            // Get filename from source at end of path
            var fileName = Path.GetFileName(source);

            // Combine filename with destinationDirecrory and get path
            var newFilePath = PathExtensions.Combine(destinationDir, fileName);
            var tempFilePath = GenerateNonCollidingPath(newFilePath);
        
            // Create the destination directory if it doesn't exsist
            Directory.CreateDirectory(Path.GetDirectoryName(tempFilePath));

            // Copy source to final path
            File.Copy(source, tempFilePath);
        
            return tempFilePath;
        }

        public string MoveFile(string source, string destinationDir)
        {
            // If the copy throws, the source is never deleted.
            string newFilePath = CopyFile(source, destinationDir);

            // Delete original file
            File.Delete(source);

            return newFilePath;
        }

        string GenerateNonCollidingPath(string filePath)
        {
            var outFilePath = filePath;
            int collisionCount = 0;

            // The unnumbered path is tried first, then suffixes from 0 upward: if report.txt and
            // report_0.txt exist, the result is report_1.txt.
            while(File.Exists(outFilePath))
            {
                outFilePath = InjectNumberBeforeFileExtension(filePath, collisionCount);
                collisionCount++;
            }

            return outFilePath;
        }

        string InjectNumberBeforeFileExtension(string filePath, int number)
        {
            var folder = Path.GetDirectoryName(filePath);
            // The number goes between the name and the extension; a file without an extension just
            // gets the suffix appended.
            var fileName = string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(filePath), number, Path.GetExtension(filePath));

            return Path.Combine(folder, fileName);
        }
    }
}

/*
 * File helpers that log and swallow errors when checking existence or size, test a zip archive,
 * pack a directory into an uncompressed zip, and split a file into numbered chunk files.
 * ExpectedChunkCount predicts how many files ChunkFile writes for the same input, since both use
 * the 5 MiB chunk size.
 */
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using UnityEngine;

namespace Scope.RemoteAR {
  public static class FileUtils {
    const int BUFFER_SIZE = 20 * 1024;
    const int CHUNK_SIZE_IN_BYTES = 5 * 1024 * 1024;

    public static bool DoesFileExist(string path) {
      try {
        return new FileInfo(path).Exists;
      } catch (Exception e) {
        Debug.LogException(e);
      }
      return false;
    }

    public static long GetFileSize(string path) {
      try {
        return new FileInfo(path).Length;
      } catch (Exception e) {
        Debug.LogException(e);
      }
      // A missing or unreadable file yields 0, the same as an empty file.
      return 0;
    }

    public static bool ValidateZip(string filePath) {
      try {
        ZipFile zipFile = new ZipFile(filePath);
        // Passing true also tests entry data, not only headers; any failed entry gives false.
        bool allEntriesPassed = zipFile.TestArchive(true);
        return allEntriesPassed;
      } catch (Exception) {
        // Exception is thrown if the file cannot be opened or read.
        return false;
      }
    }

    public static void ZipDirectory(string directory, string outputFile) {
      // GetFiles without a search option lists only the top directory, so subdirectories are left
      // out.
      string[] filenames = Directory.GetFiles(directory);

      using (ZipOutputStream outputStream = new ZipOutputStream(File.Create(outputFile))) {
        // Level 0 stores entries without compression.
        outputStream.SetLevel(0);

        foreach (string file in filenames) {
          FileInfo fileInfo = new FileInfo(file);
          ZipEntry entry = new ZipEntry(ZipEntry.CleanName(fileInfo.Name));

          // Set Size and the file timedate.
          entry.DateTime = fileInfo.LastWriteTime;
          entry.Size = fileInfo.Length;

          outputStream.PutNextEntry(entry);

          byte[] buffer = new byte[4096];
          using (FileStream fs = File.OpenRead(file))
          StreamUtils.Copy(fs, outputStream, buffer);

          outputStream.CloseEntry();
        }
        // Makes disposing the zip stream also close the file stream from File.Create.
        outputStream.IsStreamOwner = true;
      }
    }

    public static int ExpectedChunkCount(string filePath) {
      long size = new FileInfo(filePath).Length;
      // Rounds up: a 12 MiB file gives (12582912 + 5242879) / 5242880 = 3, and an empty file gives
      // 0.
      return (int)((size + CHUNK_SIZE_IN_BYTES - 1) / CHUNK_SIZE_IN_BYTES);
    }

    public static void ChunkFile(string filePath, string outputDirectory) {
      byte[] buffer = new byte[BUFFER_SIZE];

      DirectoryInfo outputDirectoryInfo =
          Directory.CreateDirectory(outputDirectory);

      using (Stream inputStream = File.OpenRead(filePath)) {
        // Write output chunks as separate files
        int chunkNumber = 0;
        // An empty input skips the loop and writes no files; each pass writes one file named by
        // its zero-based index.
        while (inputStream.Position < inputStream.Length) {
          string outputPath =
              Path.Combine(outputDirectoryInfo.FullName, chunkNumber.ToString());
          using (Stream outputStream = File.Create(outputPath)) {
            int bytesLeftToStream = CHUNK_SIZE_IN_BYTES;
            int bytesRead = 0;

            // Each read is capped at the bytes left in the chunk, so a 12 MiB file splits into
            // chunks of 5, 5 and 2 MiB.
            while (bytesLeftToStream > 0 &&
                   (bytesRead = inputStream.Read(buffer, 0,
                                                 Math.Min(
                                                     bytesLeftToStream,
                                                     BUFFER_SIZE))) > 0) {
              outputStream.Write(buffer, 0, bytesRead);
              bytesLeftToStream -= bytesRead;
            }
          }

          ++chunkNumber;
        }
      }
    }

    // Copies a file from streaming assets to the destination,
    // unless the destination already exists.
    public static void CopyFromStreamingAssets(string relativeFilePath,
                                               string destination) {
      string compressedFilePath = Path.Combine(Application.streamingAssetsPath,
                                               relativeFilePath);
      if (!File.Exists(destination)) {
        File.Copy(compressedFilePath, destination);
      }
    }

  }  // class FileUtils
} // namespace Scope.RemoteAR

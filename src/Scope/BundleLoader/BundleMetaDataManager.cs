/*
 * Reads a bundle's scope.meta text through a pluggable extractor and parses it into
 * BundleMetaData. On extraction or parse failures it logs and returns null instead of throwing.
 * JSON is tried first. Only if the JSON reader rejects the text is the first line read as a
 * version, which selects one of two older line-based formats.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    public static class BundleMetaDataManager
    {
        public const string FileName = "scope.meta";
        
        public static async Task<BundleMetaData> ReadAsync(IMetaDataExtractorStrategy extractionStrategy, string path)
        {
            var task = Task.Run(() => Read(extractionStrategy, path));

            // Awaiting first means task.Result does not block. Read returns null for the failures
            // it catches, so the task normally completes with metadata or null.
            await task;
            return task.Result;
        }
        public static BundleMetaData Read(IMetaDataExtractorStrategy extractionStrategy, string path)
        {
            try
            {
                return ParseReadText(extractionStrategy.Extract(path, FileName));
            }
            catch (System.IO.InvalidDataException exception)
            {
                Debug.LogErrorFormat(@"Unable to load {0} {1}", path, exception.Message);
                return null;
            }
            catch (SystemException exception)
            {
                Debug.LogError(exception.Message);
                return null;
            }
            catch (FailedToReadMetadataException exception)
            {
                Debug.LogException(exception);
                return null;
            }
        }

        private static BundleMetaData ParseReadText(string text)
        {
            try
            {
                // Try parsing out the json version of the scope meta.
                return new BundleMetadataReadStrategy_1_6_12().Read(text);
            } 
            catch (Newtonsoft.Json.JsonReaderException)
            {
                IBundleMetadataReadStrategy<string[]> strategy;
                var lines = text.Split('\n');
                // For example, a first line of 1.5.3 picks the pre-1.6.0 reader and 1.6.4 picks
                // the 1.6.0 reader. A first line that is not a version makes the Version
                // constructor throw, which Read catches as a SystemException and turns into null.
                if (new Version(lines[0]) < new Version("1.6.0"))
                {
                    // This is the individual line-by-line approach for old system versions
                    strategy = new BundleMetadataReadStrategy_pre_1_6_0();
                }
                else
                {
                    strategy = new BundleMetadataReadStrategy_1_6_0();
                }

                return strategy.Read(lines);
            }
        }
    }
}

/*
 * Wraps a bundle path and its descriptions as an IBundleReader whose load work is one step. The
 * step checks that the path exists when the loader runs it, not when the reader is constructed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Scope.Core;

namespace Scope.BundleLoader
{
    /// <summary>
    /// A bundle file on this device. Its only load step checks that the file is there.
    /// </summary>
    public class LocalBundleReader : IBundleReader
    {
        public IArContentDescription ARContent { get; }
        public IArBundleDescription ARBundle { get; }
        public string Filepath { get; }

        public LocalBundleReader(string filepath, IArContentDescription arContent, IArBundleDescription arBundle)
        {
            // Only the path is required; arContent and arBundle are stored even when null.
            Filepath = filepath ?? throw new ArgumentNullException(nameof(filepath));
            ARContent = arContent;
            ARBundle = arBundle;
        }

        public List<ILoadStep> GetLoadSteps()
        {
            return new List<ILoadStep> { new LoadStep("Opening bundle file", 0.01f, _ => CheckFile()) };
        }

        private IEnumerator CheckFile()
        {
            // The exception is thrown on the coroutine's first MoveNext, inside the load step's
            // execution.
            if (!File.Exists(Filepath))
                throw new FileNotFoundException("Bundle file not found", Filepath);
            yield break;
        }
    }
}

/*
 * Reads a line-delimited recording: the first line is the manifest, parsed in the constructor, and
 * each later line is one frame record. The object serves as its own frame enumerator and parses
 * one line per MoveNext.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Scope.RemoteAR.SessionPlayback
{
    public class SessionDataRecording : ISessionDataRecording, IEnumerator<FrameRecord>
    {
        public RecordingManifest Manifest { get; private set; }
        public IEnumerator<FrameRecord> FrameRecords => this;

        public FrameRecord Current { get; private set; }
        object System.Collections.IEnumerator.Current => Current;

        private StreamReader stream;
        private ISessionArtifactDeserializer sessionArtifactDeserializer;
        private long start;
        /// <summary>
        /// The stream must be seekable and positioned at the manifest line, since that position is
        /// saved for Reset.
        /// </summary>
        public SessionDataRecording(Stream stream, ISessionArtifactDeserializer sessionArtifactDeserializer)
        {
            this.stream = new StreamReader(stream);
            this.sessionArtifactDeserializer = sessionArtifactDeserializer;
            // Position of the underlying stream at the manifest line; Reset skips that line again.
            start = stream.Position;
            Manifest = sessionArtifactDeserializer.DeserializeManifest(this.stream.ReadLine());
        }

        /// <summary>
        /// At end of stream Current becomes null, which AnnotationPlayer uses to detect the end of
        /// playback.
        /// </summary>
        public bool MoveNext()
        {
            if (!stream.EndOfStream)
            {
                Current = (sessionArtifactDeserializer.DeserializeFrameRecord(stream.ReadLine()));
                return true;
            }
            Current = null;
            return false;
        }

        public void Reset()
        {
            // The base stream is moved and the StreamReader's buffer is discarded, then the
            // manifest line is skipped.
            stream.BaseStream.Position = start;
            stream.DiscardBufferedData();
            stream.ReadLine();
        }

        public void Dispose()
        {
            // Disposing the StreamReader also closes the stream passed to the constructor.
            stream.Dispose();
        }
    }
}

/*
 * Records a session as a text log with one serialized artifact per line. StartRecording opens the
 * annotation-log stream from the given provider and writes the manifest as the first line.
 * WriteFrameRecord then appends one line per frame, and StopRecording flushes the writer and
 * releases the stream. The writer and stream fields mark a recording in progress, so frame writes
 * made before StartRecording or after StopRecording are silently dropped.
 */
using System;
using System.IO;
using Scope.Core;
using Scope.RemoteAR.SessionPersistence;

namespace Scope.RemoteAR
{

    public interface ISessionFileRecorder: IService, IRecordingManagement
    {
        void WriteFrameRecord(FrameRecord frameRecord);
    }

    public class SessionFileRecorder: ServiceBase, ISessionFileRecorder
    {
        private readonly ISessionArtifactSerializer sessionArtifactSerializer;
        private readonly CurrentPlatformScale currentPlatformScale;
        private readonly DeviceDescription deviceModel;
        private readonly DeviceDescription deviceOS;
        
        private StreamWriter frameWriter;
        private Stream stream;

        /// <summary>
        /// Reads the underlying stream's length, so text still buffered in the StreamWriter is not
        /// counted until it is flushed; returns 0 when no recording is open.
        /// </summary>
        public long RecordingLength => stream == null ? 0 : stream.Length;

        /// <summary>
        /// The delegates are stored here, not called; each StartRecording invokes them, so the
        /// manifest reflects their values at that moment.
        /// </summary>
        public SessionFileRecorder(ISessionArtifactSerializer sessionArtifactSerializer, CurrentPlatformScale currentPlatformScale, DeviceDescription deviceModel, DeviceDescription deviceOS)
        {
            if (sessionArtifactSerializer == null)
            {
                throw new ArgumentNullException(nameof(sessionArtifactSerializer));
            }
            if (currentPlatformScale == null)
            {
                throw new ArgumentNullException(nameof(currentPlatformScale));
            }
            if (deviceModel == null)
            {
                throw new ArgumentNullException(nameof(deviceModel));
            }
            if (deviceOS == null)
            {
                throw new ArgumentNullException(nameof(deviceOS));
            }
            this.sessionArtifactSerializer = sessionArtifactSerializer;
            this.currentPlatformScale = currentPlatformScale;
            this.deviceModel = deviceModel;
            this.deviceOS = deviceOS;
        }
        public void StartRecording(IFileRecordingStreamProvider streamProvider)
        {
            stream = streamProvider.CreateStream(StreamType.ANNOTATIONLOG);            
            frameWriter = new StreamWriter(stream);

            RecordingManifest recordingManifest = new RecordingManifest
            {
                DeviceModel = deviceModel(),
                DeviceOS = deviceOS(),
                Version = Version.Current,
                PlatformScale = currentPlatformScale()
            };

            // Written before any frame can be, so the manifest is line one of the log.
            String manifestAsString = sessionArtifactSerializer.Serialize(recordingManifest);
            frameWriter.WriteLine(manifestAsString);
        }

        /// <summary>
        /// Flushing before disposing the stream pushes buffered lines out. Nulling both fields
        /// makes a second call a no-op and turns later frame writes into no-ops.
        /// </summary>
        public void StopRecording()
        {
            if (frameWriter != null)
            {
                frameWriter.Flush();
                frameWriter = null;
            }
            if (stream != null)
            {
                stream.Dispose();
                stream = null;
            }
        }

        public void WriteFrameRecord(FrameRecord frameRecord)
        {
            if (frameWriter != null)
            {
            
                String serializedFrame = sessionArtifactSerializer.Serialize(frameRecord);
                frameWriter.WriteLine(serializedFrame);
            }
        }
    }
}

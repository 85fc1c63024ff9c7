/*
 * Replays a recorded session frame by frame. It turns recorded create, delete and update events
 * into live annotation objects and into camera or precision-view notifications.
 * SetPlaybackDataSource installs a recording and rewinds it. After that, each Update call consumes
 * the frames whose timestamps fall within the elapsed play time plus one frame gap of lookahead.
 * Create events go through a table that maps annotation type to builder; each builder asks the
 * injected factory for an object, stores it by object ID and raises the matching Added event.
 * Workspace objects are tracked separately as textures, and their visibility toggles precision
 * mode, which suppresses per-frame camera updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Scope.Core;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Linq;

namespace Scope.RemoteAR.SessionPlayback
{
    public class AnnotationPlayer : IObservableAnnotationOwner
    {
        /// <summary>
        /// Live annotations keyed by the recorder's object ID. Update events are routed by this
        /// key, and delete events remove entries from it.
        /// </summary>
        private Dictionary<int, IPlaybackAnnotation> playbackObjects = new Dictionary<int, IPlaybackAnnotation>();
        private ISessionDataRecording recording;
        /// <summary>
        /// Timestamp of the first frame, captured by ResetPlayback; all frame times are measured
        /// relative to it.
        /// </summary>
        private float firstTimestamp;
        /// <summary>
        /// Maps annotation type to builder. The constructor fills it with every value that
        /// PlayBackAnnotationTypeFromString can return, so the lookup in Update always finds an
        /// entry.
        /// </summary>
        private readonly Dictionary<PlayBackAnnotationType, Action<RecorderEvent>> creators;
        private readonly IAnnotationFactory annotationFactory;

        public event Action<Vector3> CameraPositionEvent;
        public event Action<Quaternion> CameraRotationEvent;
        public event Action<QuadTexcoords> TextureFlipEvent;
        public event Action<Matrix4x4> ProjectionMatrixEvent;

        public event Action<bool, Texture2D> PrecisionModeEvent;
        /// <summary>
        /// Textures for workspace objects, keyed by object ID. Each starts as a 1x1 placeholder and
        /// is resized when LoadImage decodes frame pixels into it.
        /// </summary>
        private readonly Dictionary<int, Texture2D> PrecisionImages = new Dictionary<int, Texture2D>();
        /// <summary>
        /// True while a workspace has reported itself visible. Update then skips per-frame camera
        /// updates, so the camera stays at the precision frame's pose.
        /// </summary>
        bool inPrecision = false;

        public AnnotationPlayer(IAnnotationFactory annotationFactory)
        {
            if (annotationFactory == null)
            {
                throw new ArgumentNullException(nameof(annotationFactory));
            }

            this.annotationFactory = annotationFactory;

            creators = new Dictionary<PlayBackAnnotationType, Action<RecorderEvent>>
            {
                [PlayBackAnnotationType.Unknown] = HandleUnknownCreateEvent,
                [PlayBackAnnotationType.Arrow] = CreateArrowForEvent,
                [PlayBackAnnotationType.Highlight] = CreateHighlightForEvent,
                [PlayBackAnnotationType.Cursor] = CreateCursorForEvent,
                [PlayBackAnnotationType.SpeechBubble] = CreateSpeechBubbleForEvent,
                [PlayBackAnnotationType.Line] = CreateLineForEvent
            };
        }

        public void SetPlaybackDataSource(ISessionDataRecording recording)
        {
            this.recording = recording;
            ResetPlayback();
        }

        FrameRecord CurrentFrame;
        FrameRecord NextFrame;

        /// <summary>
        /// Adds the gap between the current and next frame, so playback runs one frame interval
        /// ahead. For example, 0.5 s with frames 33 ms apart gives 533 ms. The gap is 0 once either
        /// frame is missing.
        /// </summary>
        private float ExtrapolateElapsedPlayTimeInMilliseconds(float elapsedPlayTimeInSeconds)
        {
            return elapsedPlayTimeInSeconds * 1000 + TimeDifferenceBetweenFrames;
        }
        /// <summary>
        /// Returns false once the recording runs out of frames, and true once the current frame
        /// lies beyond the extrapolated time. Example: with firstTimestamp 1000, the current frame
        /// at 1400 and the next at 1433, a call with 0.5 s compares 400 against 533 and processes
        /// the frame, then repeats the test with the next one.
        /// </summary>
        public bool Update(float elapsedPlayTimeInSeconds)
        {
            // playback runs at some fraction of real-time, so run annotation logic at real-time to smooth out playback
            float elapsedPlayTimeInMilliseconds = ExtrapolateElapsedPlayTimeInMilliseconds(elapsedPlayTimeInSeconds);
            // Each pass consumes one whole frame. Timestamps are compared directly with
            // milliseconds, so they are treated as milliseconds.
            while (CurrentFrameTimeInMilliseconds < elapsedPlayTimeInMilliseconds)
            {
                if (!inPrecision)
                    //Update camera
                    UpdateCamera(CurrentFrame);

                foreach (var evnt in CurrentFrame.Events)
                {
                    if (evnt is CreateRecorderEvent)
                    {
                        // A workspace create only allocates a placeholder texture; no annotation
                        // object or Added event is made for it.
                        if (evnt.EventClass == RecorderEventClass.WORKSPACE)
                        {
                            PrecisionImages[evnt.ObjectID] = new Texture2D(1, 1);
                            continue;
                        }
                        // Unrecognised classes map to Unknown, whose handler only logs an error.
                        PlayBackAnnotationType type = PlayBackAnnotationTypeFromString(evnt.EventClass);
                        creators[type](evnt);
                        continue;
                    }
                    else if (evnt is DeleteRecorderEvent)
                    {
                        if (evnt.EventClass == RecorderEventClass.WORKSPACE)
                        {
                            PrecisionImages.Remove(evnt.ObjectID);
                            continue;
                        }
                        // Deletes for IDs that were never created are ignored. For known IDs, the
                        // event is raised only after the entry has been removed.
                        if (playbackObjects.TryGetValue(evnt.ObjectID, out var annotation))
                        {
                            playbackObjects.Remove(evnt.ObjectID);
                            AfterAnnotationDeleted?.Invoke(this, new AnnotationEventArgs
                            {
                                Annotation = annotation
                            });
                        }
                        continue;
                    }
                    else if (!(evnt is UpdateRecorderEvent))
                    {
                        continue;
                    }
                    var @event = evnt as UpdateRecorderEvent;
                    // Updates for a workspace ID never reach playbackObjects. They either refresh
                    // the precision image or toggle precision mode.
                    if (PrecisionImages.ContainsKey(evnt.ObjectID))
                    {
                        // && binds tighter than ||, so this test reads as (WORKSPACE and
                        // PRECISIONDATA) or VIEWDATA. A match is then cast to the precision-frame
                        // event type.
                        if (evnt.EventClass == RecorderEventClass.WORKSPACE && @event.RecorderEventProperty == RecorderEventProperty.PRECISIONDATA || @event.RecorderEventProperty == RecorderEventProperty.VIEWDATA)
                        {
                            PrecisionFrameData frameData = ((UpdatePrecisionFrameDataEvent)@event).Data;
                            // Pixels arrive as base64 text. LoadImage decodes the bytes into the
                            // same texture object, so subscribers holding it see the new image.
                            byte[] bytes = Convert.FromBase64String(frameData.Pixels);
                            PrecisionImages[evnt.ObjectID].LoadImage(bytes);
                            // The camera follows the precision frame even while inPrecision blocks
                            // per-frame camera updates.
                            UpdateCamera(frameData);
                        }
                        else if (@event.RecorderEventProperty == RecorderEventProperty.VISIBLE)
                        {
                            bool isVisible = ((UpdateBoolEvent)@event).Data;
                            // Raised with the current texture for this workspace. Turning
                            // visibility off clears inPrecision and lets per-frame camera updates
                            // resume.
                            inPrecision = isVisible;
                            PrecisionModeEvent?.Invoke(isVisible, PrecisionImages[evnt.ObjectID]);
                        }
                    }
                    else if (playbackObjects.TryGetValue(evnt.ObjectID, out var playback))
                    {

                        // The annotation applies whichever properties it understands. Updates for
                        // unknown IDs are skipped.
                        playback.HandleEvent(evnt);
                    }


                }

                // Shifts the window: the next frame becomes current and a fresh one is read. At
                // the end of the recording the enumerator yields null.
                UpdateFrames();

                if (CurrentFrame == null)
                {
                    return false;
                }

                // Recomputed because the frame gap used in the extrapolation changes with each new
                // pair of frames.
                elapsedPlayTimeInMilliseconds = ExtrapolateElapsedPlayTimeInMilliseconds(elapsedPlayTimeInSeconds);
            }
            return true;
        }

        /// <summary>
        /// Covers the five drawable classes. WORKSPACE is handled before this is called, and any
        /// other class yields Unknown.
        /// </summary>
        private PlayBackAnnotationType PlayBackAnnotationTypeFromString(RecorderEventClass typeString)
        {
            switch (typeString)
            {
                case RecorderEventClass.ARROW:
                    return PlayBackAnnotationType.Arrow;

                case RecorderEventClass.HIGHLIGHT:
                    return PlayBackAnnotationType.Highlight;

                case RecorderEventClass.CURSOR:
                    return PlayBackAnnotationType.Cursor;

                case RecorderEventClass.SPEECHBUBBLE:
                    return PlayBackAnnotationType.SpeechBubble;

                case RecorderEventClass.LINE:
                    return PlayBackAnnotationType.Line;

                default:
                    return PlayBackAnnotationType.Unknown;
            }
        }
        private void HandleUnknownCreateEvent(RecorderEvent evnt)
        {
            Debug.LogErrorFormat("Cannot use event action {0}", evnt.EventClass);
        }


        /// <summary>
        /// All builders share one shape. Each builds through the factory and stores the object
        /// under the event's object ID, replacing any earlier entry with that ID without a delete
        /// event. It then raises the typed Added event with the object cast to its interface.
        /// </summary>
        private void CreateCursorForEvent(RecorderEvent evnt)
        {
            var cursor = annotationFactory.BuildAnnotation(PlayBackAnnotationType.Cursor);
            playbackObjects[evnt.ObjectID] = cursor;

            CursorAnnotationAdded?.Invoke(this, new AnnotationEventArgs<ICursorAnnotation>
            {
                Annotation = (ICursorAnnotation)cursor
            });
        }

        private void CreateHighlightForEvent(RecorderEvent evnt)
        {
            var highlight = annotationFactory.BuildAnnotation(PlayBackAnnotationType.Highlight);
            playbackObjects[evnt.ObjectID] = highlight;

            HighlightAnnotationAdded?.Invoke(this, new AnnotationEventArgs<IHighlightAnnotation>
            {
                Annotation = (IHighlightAnnotation)highlight
            });
        }

        private void CreateArrowForEvent(RecorderEvent evnt)
        {
            var arrow = annotationFactory.BuildAnnotation(PlayBackAnnotationType.Arrow);
            playbackObjects[evnt.ObjectID] = arrow;

            ArrowAnnotationAdded?.Invoke(this, new AnnotationEventArgs<IArrowAnnotation>
            {
                Annotation = (IArrowAnnotation)arrow
            });
        }

        private void CreateSpeechBubbleForEvent(RecorderEvent evnt)
        {
            var speechBubble = annotationFactory.BuildAnnotation(PlayBackAnnotationType.SpeechBubble);
            playbackObjects[evnt.ObjectID] = speechBubble;
            
            SpeechBubbleAnnotationAdded?.Invoke(this, new AnnotationEventArgs<ISpeechBubbleAnnotation>
            {
                Annotation = (ISpeechBubbleAnnotation)speechBubble
            });
        }

        private void CreateLineForEvent(RecorderEvent evnt)
        {
            var annotation = annotationFactory.BuildAnnotation(PlayBackAnnotationType.Line);
            playbackObjects[evnt.ObjectID] = annotation;

            LineAnnotationAdded?.Invoke(this, new AnnotationEventArgs<ILineAnnotation>
            {
                Annotation = (ILineAnnotation)annotation
            });
        }

        /// <summary>
        /// Relies on ResetPlayback having primed both frames. NextFrame becomes null after the last
        /// record.
        /// </summary>
        private void UpdateFrames()
        {
            CurrentFrame = NextFrame;
            recording.FrameRecords.MoveNext();
            NextFrame = recording.FrameRecords.Current;
        }

        /// <summary>
        /// Milliseconds since the first frame, or 0 when there is no current frame.
        /// </summary>
        private float CurrentFrameTimeInMilliseconds
        {
            get
            {
                if (CurrentFrame != null)
                    return CurrentFrame.Timestamp - firstTimestamp;
                return 0f;
            }
        }
        private float TimeDifferenceBetweenFrames
        {
            get
            {
                if (CurrentFrame != null && NextFrame != null)
                    return NextFrame.Timestamp - CurrentFrame.Timestamp;
                return 0f;
            }
        }
        /// <summary>
        /// Requires a recording with at least one frame, since the first record's timestamp is read
        /// directly. Rewinds to the first frame and reads one more as the lookahead frame. It then
        /// raises AfterAnnotationDeleted for each live annotation before clearing them, so
        /// subscribers can drop their views.
        /// </summary>
        public void ResetPlayback()
        {
            recording.FrameRecords.Reset();
            recording.FrameRecords.MoveNext();
            CurrentFrame = recording.FrameRecords.Current;
            firstTimestamp = recording.FrameRecords.Current.Timestamp;
            recording.FrameRecords.MoveNext();
            NextFrame = recording.FrameRecords.Current;

            foreach (var playback in playbackObjects.Values)
            {
                AfterAnnotationDeleted?.Invoke(this, new AnnotationEventArgs
                {
                    Annotation = playback
                });
            }

            playbackObjects.Clear();
        }

        /// <summary>
        /// Raises the four camera events in a fixed order: position, rotation, projection matrix,
        /// then texture coordinates. Update passes a FrameRecord here directly as workspace data.
        /// </summary>
        private void UpdateCamera(WorkSpaceData frame)
        {
            CameraPositionEvent?.Invoke(frame.Position);
            CameraRotationEvent?.Invoke(frame.Rotation);
            ProjectionMatrixEvent?.Invoke(frame.ProjectionMatrix);
            TextureFlipEvent?.Invoke(frame.ImageTexCords);
        }

        /// <summary>
        /// Filters live annotations by runtime type, so a type implemented by several annotation
        /// classes returns all of them. The returned list is a new snapshot.
        /// </summary>
        public List<T> GetAllCurrentAnnotations<T>()
        {
            return playbackObjects.Values.OfType<T>().ToList();
        }

        public event EventHandler<AnnotationEventArgs<ISpeechBubbleAnnotation>> SpeechBubbleAnnotationAdded;

        public event EventHandler<AnnotationEventArgs<ICursorAnnotation>> CursorAnnotationAdded;
        public event EventHandler<AnnotationEventArgs<ILineAnnotation>> LineAnnotationAdded;
        public event EventHandler<AnnotationEventArgs<IArrowAnnotation>> ArrowAnnotationAdded;
        public event EventHandler<AnnotationEventArgs<IHighlightAnnotation>> HighlightAnnotationAdded;

        public event EventHandler<AnnotationEventArgs> AfterAnnotationDeleted;
    }
}

/*
 * Models annotation changes as recorder events. Every event names the annotation class, the
 * object's integer ID and the frame it happened in, and its Type comes from the subclass rather
 * than from a stored field. Create and delete events carry nothing more. Each update event names
 * the changed property and carries a payload whose field type depends on that property.
 * UpdateEventFactory maps a property to the matching empty update subclass.
 */
using System;

namespace Scope.RemoteAR
{
    public enum RecorderEventType
    {
        CREATE,
        DELETE,
        UPDATE
    }

    public enum RecorderEventClass
    {
        ARROW,
        HIGHLIGHT,
        LINE,
        CURSOR,
        SPEECHBUBBLE,
        WORKSPACE
    }

    public enum RecorderEventProperty
    {
        COLOR,
        VISIBLE,
        LOCALPOSITION,
        LOCALSCALE,
        MAXSIZE,
        POINTS,
        DRAWTHICKNESS,
        WORLDPOSITION,
        MINIMIZED,
        TEXT,
        USERNAME,
        PRECISIONDATA,
        VIEWDATA
    }

    public abstract class RecorderEvent
    {
        public RecorderEventClass EventClass;
        public int ObjectID;
        public uint FrameCount;
        /// <summary>
        /// Read-only and fixed per subclass, so an event's kind cannot disagree with its runtime
        /// type.
        /// </summary>
        public abstract RecorderEventType Type { get; }
    }

    public class CreateRecorderEvent: RecorderEvent
    {
        public override RecorderEventType Type => RecorderEventType.CREATE;
    }

    public class DeleteRecorderEvent: RecorderEvent
    {
        public override RecorderEventType Type => RecorderEventType.DELETE;
    }

    public abstract class UpdateRecorderEvent: RecorderEvent
    {
        public override RecorderEventType Type => RecorderEventType.UPDATE;
        /// <summary>
        /// The update subclasses do not check that this property matches their payload type; only
        /// UpdateEventFactory pairs them.
        /// </summary>
        public RecorderEventProperty RecorderEventProperty { get; set; }
    }

    public class UpdateBoolEvent: UpdateRecorderEvent
    {
        public bool Data;
        
    }

    public class UpdateVector3Event: UpdateRecorderEvent
    {
        public UnityEngine.Vector3 Data;   
    }

    public class UpdateFloatEvent: UpdateRecorderEvent
    {
        public float Data;   
    }

    public class UpdateColorEvent : UpdateRecorderEvent
    {
        public UnityEngine.Color Data;
    }

    public class UpdateStringEvent: UpdateRecorderEvent
    {
        public string Data;
    }

    public class UpdateVector3ArrayEvent: UpdateRecorderEvent
    {
        public UnityEngine.Vector3[] Data;   
    }

    public class UpdatePrecisionFrameDataEvent: UpdateRecorderEvent
    {
        public PrecisionFrameData Data;
    }

    public static class UpdateEventFactory
    {
        /// <summary>
        /// Returns a fresh instance with default fields: neither the property nor ObjectID,
        /// EventClass, FrameCount or Data is set, so the caller must fill them in. For example,
        /// MINIMIZED yields an UpdateBoolEvent whose RecorderEventProperty still holds the enum
        /// default COLOR until it is assigned.
        /// </summary>
        public static UpdateRecorderEvent Create(RecorderEventProperty recorderEventProperty)
        {
            switch (recorderEventProperty)
            {
                case RecorderEventProperty.POINTS:
                    return new UpdateVector3ArrayEvent();
                case RecorderEventProperty.TEXT:
                case RecorderEventProperty.USERNAME:
                    return new UpdateStringEvent();
                case RecorderEventProperty.MAXSIZE:
                case RecorderEventProperty.DRAWTHICKNESS:
                    return new UpdateFloatEvent();
                case RecorderEventProperty.COLOR:
                    return new UpdateColorEvent();
                case RecorderEventProperty.VISIBLE:
                case RecorderEventProperty.MINIMIZED:
                    return new UpdateBoolEvent();
                case RecorderEventProperty.LOCALPOSITION:
                case RecorderEventProperty.LOCALSCALE:
                case RecorderEventProperty.WORLDPOSITION:
                    return new UpdateVector3Event();
                case RecorderEventProperty.PRECISIONDATA:
                case RecorderEventProperty.VIEWDATA:
                    return new UpdatePrecisionFrameDataEvent();
                // Every current RecorderEventProperty member has a case above, so this is reached
                // only by a value cast from an integer outside the enum.
                default:
                    throw new NotImplementedException(recorderEventProperty.ToString());
            }
        }
    }

}

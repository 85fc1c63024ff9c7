/*
 * Builds recorder events stamped with Unity's current frame number, so callers supply only the
 * object ID, the annotation class and, for updates, the changed property and its value. There is
 * one helper for creation, one for deletion and one per update payload type. Unlike
 * UpdateEventFactory, these helpers do not check the property against the payload:
 * CreateUpdateFloatEvent with COLOR returns a float event tagged COLOR.
 */
using Scope.RemoteAR;
using UnityEngine;

namespace Scope.RemoteAR.SessionPersistence
{
    public static class RecorderEventFactory
    {
        /// <summary>
        /// FrameCount comes from UnityEngine.Time.frameCount at call time, so events built in the
        /// same frame share it. The int is cast to uint, which leaves any non-negative count
        /// unchanged.
        /// </summary>
        public static RecorderEvent CreationRecorderEvent(int objectID, RecorderEventClass eventClass)
        {
            return new CreateRecorderEvent
            {
                ObjectID = objectID,
                EventClass = eventClass,
                FrameCount = (uint)UnityEngine.Time.frameCount
            };
        }

        /// <summary>
        /// Carries the same three fields as creation; only the runtime type, and so Type, differs.
        /// </summary>
        public static RecorderEvent DeletionRecorderEvent(int objectID, RecorderEventClass eventClass)
        {
            return new DeleteRecorderEvent
            {
                ObjectID = objectID,
                EventClass = eventClass,
                FrameCount = (uint)UnityEngine.Time.frameCount
            };
        }


        /// <summary>
        /// The array is stored by reference, not copied, so changing the caller's array afterwards
        /// also changes the event's points.
        /// </summary>
        public static RecorderEvent CreateUpdateVector3ArrayEvent(int objectID, RecorderEventClass eventClass,
            RecorderEventProperty recorderEventProperty, Vector3[] serializedParamValue)
        {
            return new UpdateVector3ArrayEvent
            {
                ObjectID = objectID,
                EventClass = eventClass,
                FrameCount = (uint)UnityEngine.Time.frameCount,
                RecorderEventProperty = recorderEventProperty,
                Data = serializedParamValue
            };
        }

        /// <summary>
        /// The string is stored as given, including null; nothing here checks it.
        /// </summary>
        public static RecorderEvent CreateUpdateStringEvent(int objectID, RecorderEventClass eventClass,
            RecorderEventProperty recorderEventProperty, string serializedParamValue)
        {
            return new UpdateStringEvent
            {
                ObjectID = objectID,
                EventClass = eventClass,
                FrameCount = (uint)UnityEngine.Time.frameCount,
                RecorderEventProperty = recorderEventProperty,
                Data = serializedParamValue
            };
        }

        /// <summary>
        /// UpdateEventFactory maps MAXSIZE and DRAWTHICKNESS to this float payload type.
        /// </summary>
        public static RecorderEvent CreateUpdateFloatEvent(int objectID, RecorderEventClass eventClass,
            RecorderEventProperty recorderEventProperty, float serializedParamValue)
        {
            return new UpdateFloatEvent
            {
                ObjectID = objectID,
                EventClass = eventClass,
                FrameCount = (uint)UnityEngine.Time.frameCount,
                RecorderEventProperty = recorderEventProperty,
                Data = serializedParamValue
            };
        }

        /// <summary>
        /// Color is a struct, so the event holds its own copy of the four channels.
        /// </summary>
        public static RecorderEvent CreateUpdateColorEvent(int objectID, RecorderEventClass eventClass,
            RecorderEventProperty recorderEventProperty, Color serializedParamValue)
        {
            return new UpdateColorEvent
            {
                ObjectID = objectID,
                EventClass = eventClass,
                FrameCount = (uint)UnityEngine.Time.frameCount,
                RecorderEventProperty = recorderEventProperty,
                Data = serializedParamValue
            };
        }

        /// <summary>
        /// UpdateEventFactory maps VISIBLE and MINIMIZED to a bool payload.
        /// </summary>
        public static RecorderEvent CreateUpdateBoolEvent(int objectID, RecorderEventClass eventClass,
            RecorderEventProperty recorderEventProperty, bool serializedParamValue)
        {
            return new UpdateBoolEvent
            {
                ObjectID = objectID,
                EventClass = eventClass,
                FrameCount = (uint)UnityEngine.Time.frameCount,
                RecorderEventProperty = recorderEventProperty,
                Data = serializedParamValue
            };
        }


        /// <summary>
        /// Vector3 is a struct and is copied into the event; UpdateEventFactory uses this type for
        /// LOCALPOSITION, LOCALSCALE and WORLDPOSITION.
        /// </summary>
        public static RecorderEvent CreateUpdateVector3Event(int objectID, RecorderEventClass eventClass,
            RecorderEventProperty recorderEventProperty, Vector3 serializedParamValue)
        {
            return new UpdateVector3Event
            {
                ObjectID = objectID,
                EventClass = eventClass,
                FrameCount = (uint)UnityEngine.Time.frameCount,
                RecorderEventProperty = recorderEventProperty,
                Data = serializedParamValue
            };
        }

        /// <summary>
        /// PrecisionFrameData is a class, so the event shares the caller's instance;
        /// UpdateEventFactory uses this type for PRECISIONDATA and VIEWDATA.
        /// </summary>
        public static RecorderEvent CreateUpdatePrecisionFrameDataEvent(int objectID, RecorderEventClass eventClass,
            RecorderEventProperty recorderEventProperty, PrecisionFrameData serializedParamValue)
        {
            return new UpdatePrecisionFrameDataEvent
            {
                ObjectID = objectID,
                EventClass = eventClass,
                FrameCount = (uint)UnityEngine.Time.frameCount,
                RecorderEventProperty = recorderEventProperty,
                Data = serializedParamValue
            };
        }
    }
}

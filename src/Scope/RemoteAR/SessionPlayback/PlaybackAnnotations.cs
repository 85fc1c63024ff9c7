/*
 * Builds and implements the replayed annotation kinds. The factory maps an annotation type to a
 * new object and passes its parent transform to all but the cursor. Each class applies a recorded
 * update by switching on the property and casting the event to the typed update class that carries
 * that property's value. It then stores the value and raises PropertyChanged with the property's
 * name; properties a class does not handle are ignored. Deletion-marking members are inert, since
 * removal during playback comes from recorded delete events handled in AnnotationPlayer.
 */
using Newtonsoft.Json.Linq;
using Scope.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

namespace Scope.RemoteAR.SessionPlayback
{
    /// <summary>
    /// parent is read when each annotation is built, so changing it later does not affect
    /// annotations already created.
    /// </summary>
    public class PlaybackAnnotationFactory : IAnnotationFactory
    {
        public Transform parent { get; set; }

        /// <summary>
        /// Unknown and any unlisted type return null. AnnotationPlayer routes Unknown to a logging
        /// handler, so it never requests one from here.
        /// </summary>
        public IPlaybackAnnotation BuildAnnotation(PlayBackAnnotationType annotationType)
        {
            switch (annotationType)
            {
                case PlayBackAnnotationType.Arrow:
                    return BuildArrowAnnotation();

                case PlayBackAnnotationType.Highlight:
                    return BuildHighlightAnnotation();

                case PlayBackAnnotationType.Cursor:
                    return BuildCursorAnnotation();

                case PlayBackAnnotationType.Line:
                    return BuildLineAnnotation();

                case PlayBackAnnotationType.SpeechBubble:
                    return BuildSpeechBubbleAnnotation();

                default:
                    return null;
            }
        }

        private IPlaybackArrowAnnotation BuildArrowAnnotation()
        {
            return new PlaybackArrowAnnotation(parent);
        }

        private IPlaybackHighlightAnnotation BuildHighlightAnnotation()
        {
            return new PlaybackHighlightAnnotation(parent);
        }

        /// <summary>
        /// The cursor is built without a parent transform.
        /// </summary>
        private IPlaybackCursorAnnotation BuildCursorAnnotation()
        {
            return new PlaybackCursorAnnotation();
        }

        private IPlaybackAnnotation BuildLineAnnotation()
        {
            return new PlaybackLineAnnotation(parent);
        }

        private IPlaybackAnnotation BuildSpeechBubbleAnnotation()
        {
            return new PlaybackSpeechBubbleAnnotation(parent);
        }
    }

    /// <summary>
    /// Arrow state mirrored from recorded updates of position, colour and scale, on top of the base
    /// visibility handling.
    /// </summary>
    public class PlaybackArrowAnnotation : PlaybackAnnotation, IPlaybackArrowAnnotation
    {
        public PlaybackArrowAnnotation(Transform parent) : base(parent)
        {
            // Defaults until the first recorded update: origin, unit scale, blue.
            LocalPosition = Vector3.zero;
            LocalScale = Vector3.one;
            Color = Color.blue;
        }
        public Vector3 LocalPosition { get; set; }

        public bool IsMarkedForDeletion => false;

        public Color Color { get; set; }

        public float ScaleAmount { get; set; }

        public Vector3 LocalScale { get; set; }

        public void AbortDeletion() { }

        public void MarkForDeletion() { }

        public void SetColor(Color color)
        {
            Color = color;
            SafeNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(Color)));
        }

        /// <summary>
        /// The base call applies visibility first, and the cast assumes an update event. Each case
        /// casts to the event type that carries that property, so a payload of a different type
        /// throws InvalidCastException.
        /// </summary>
        public override void HandleEvent(RecorderEvent evnt)
        {
            base.HandleEvent(evnt);
            UpdateRecorderEvent updateEvent = (UpdateRecorderEvent)evnt;
            if (updateEvent == null)
            {
                return;
            }
            switch (updateEvent.RecorderEventProperty)
            {
                case RecorderEventProperty.LOCALPOSITION:
                    LocalPosition = ((UpdateVector3Event)updateEvent).Data;
                    SafeNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(LocalPosition)));
                    break;

                case RecorderEventProperty.COLOR:
                    // Routed through SetColor so the change notification is raised in one place.
                    SetColor(((UpdateColorEvent)updateEvent).Data);
                    break;

                case RecorderEventProperty.LOCALSCALE:
                    LocalScale = ((UpdateVector3Event)updateEvent).Data;
                    SafeNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(LocalScale)));
                    break;

            }
        }
    }

    /// <summary>
    /// Cursor that follows recorded world positions. It does not call the base handler, so VISIBLE
    /// events leave it at the visibility set in the constructor.
    /// </summary>
    public class PlaybackCursorAnnotation : PlaybackAnnotation, IPlaybackCursorAnnotation
    {
        public PlaybackCursorAnnotation() : base(null)
        {
            // Starts visible, and because recorded visibility is never applied to the cursor, it
            // stays visible.
            IsVisible = true;
        }

        public Vector3 WorldPosition { get; set; }

        /// <summary>
        /// Always returns false, so a replayed cursor is never reported as stale.
        /// </summary>
        public bool IsCursorStaleAtTime(DateTime currentTime)
        {
            return false;
        }

        public Color Color { get; private set; }

        /// <summary>
        /// The time argument is ignored; only the position is stored and announced.
        /// </summary>
        public void SetCurrentPosition(Vector3 worldPoint, DateTime currentTime)
        {
            WorldPosition = worldPoint;
            SafeNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(WorldPosition)));
        }

        public override void HandleEvent(RecorderEvent evnt)
        {
            UpdateRecorderEvent updateEvent = (UpdateRecorderEvent)evnt;
            if (updateEvent == null)
            {
                return;
            }
            switch (updateEvent.RecorderEventProperty)
            {
                case RecorderEventProperty.COLOR:
                    Color = ((UpdateColorEvent)updateEvent).Data;
                    SafeNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(Color)));
                    break;
                case RecorderEventProperty.WORLDPOSITION:
                    // DateTime.Now only fills the parameter, since SetCurrentPosition ignores it.
                    SetCurrentPosition(((UpdateVector3Event)updateEvent).Data, DateTime.Now);
                    break;
            }
        }
    }

    /// <summary>
    /// Highlight state mirrored from recorded position, colour and maximum size.
    /// </summary>
    public class PlaybackHighlightAnnotation : PlaybackAnnotation, IPlaybackHighlightAnnotation
    {
        public PlaybackHighlightAnnotation(Transform parent) : base(parent)
        {
            LocalPosition = Vector3.zero;
            // Defaults until updated: origin, size 1, blue.
            MaxSize = 1f;
            Color = Color.blue;
        }
        public Vector3 LocalPosition { get; set; }

        public float MaxSize { get; set; }

        public bool IsMarkedForDeletion => false;

        public Color Color { get; set; }

        public void AbortDeletion() { }

        public void MarkForDeletion() { }

        public void SetColor(Color color)
        {
            Color = color;
            SafeNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(Color)));
        }

        public override void HandleEvent(RecorderEvent evnt)
        {
            base.HandleEvent(evnt);
            UpdateRecorderEvent updateEvent = (UpdateRecorderEvent)evnt;
            if (updateEvent == null)
            {
                return;
            }
            switch (updateEvent.RecorderEventProperty)
            {
                case RecorderEventProperty.LOCALPOSITION:
                    LocalPosition = ((UpdateVector3Event)updateEvent).Data;
                    SafeNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(LocalPosition)));
                    break;

                case RecorderEventProperty.COLOR:
                    SetColor(((UpdateColorEvent)updateEvent).Data);
                    break;

                // MAXSIZE carries a float payload, unlike the vector payload of position.
                case RecorderEventProperty.MAXSIZE:
                    MaxSize = ((UpdateFloatEvent)updateEvent).Data;
                    SafeNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(MaxSize)));
                    break;

            }
        }
    }

    /// <summary>
    /// Polyline whose whole point list is replaced by each POINTS update instead of growing point
    /// by point.
    /// </summary>
    public class PlaybackLineAnnotation : PlaybackAnnotation, IPlaybackLineAnnotation
    {
        public PlaybackLineAnnotation(Transform parent) : base(parent)
        {
            // Starts empty so Points is not null before the first update.
            Points = new Vector3[0];
        }
        public IEnumerable<Vector3> Points { get; set; }

        public Color Color { get; set; }

        public float Width { get; set; }

        public bool isOwnedByCurrentUser => false;

        public void Add(Vector3 pt)
        {
        }

        public override void HandleEvent(RecorderEvent evnt)
        {
            base.HandleEvent(evnt);
            UpdateRecorderEvent updateEvent = (UpdateRecorderEvent)evnt;
            if (updateEvent == null)
            {
                return;
            }
            switch (updateEvent.RecorderEventProperty)
            {
                case RecorderEventProperty.POINTS:
                    var points = ((UpdateVector3ArrayEvent)updateEvent).Data;
                    // A null array from the recording becomes an empty one, keeping Points
                    // non-null.
                    if (points == null)
                    {
                        points = new Vector3[0];
                    }
                    Points = points;
                    SafeNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(Points)));
                    break;

                case RecorderEventProperty.COLOR:
                    Color = ((UpdateColorEvent)updateEvent).Data;
                    SafeNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(Color)));
                    break;

                // DRAWTHICKNESS is stored as Width.
                case RecorderEventProperty.DRAWTHICKNESS:
                    Width = ((UpdateFloatEvent)updateEvent).Data;
                    SafeNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(Width)));
                    break;
            }
        }
    }

    /// <summary>
    /// Read-only speech bubble: CanEdit is false, and text, author name, position, colour and
    /// minimised state all come from recorded updates.
    /// </summary>
    public class PlaybackSpeechBubbleAnnotation : PlaybackAnnotation, IPlaybackSpeechBubbleAnnotation
    {
        public bool CanEdit => false;

        public Vector3 LocalPosition { get; set; }

        public bool Minimized { get; set; }

        public string Text { get; set; }
        public string Username { get; set; }

        /// <summary>
        /// Private setter; colour changes only through COLOR updates.
        /// </summary>
        public Color Color { get; private set; }

        public bool IsMarkedForDeletion => false;

        public PlaybackSpeechBubbleAnnotation(Transform parent) : base(parent)
        {
        }

        public override void HandleEvent(RecorderEvent evnt)
        {
            base.HandleEvent(evnt);
            UpdateRecorderEvent updateEvent = evnt as UpdateRecorderEvent;
            if (updateEvent == null)
            {
                return;
            }
            switch (updateEvent.RecorderEventProperty)
            {
                case RecorderEventProperty.COLOR:
                    Color = ((UpdateColorEvent)updateEvent).Data;
                    SafeNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(Color)));
                    break;

                case RecorderEventProperty.LOCALPOSITION:
                    LocalPosition = ((UpdateVector3Event)updateEvent).Data;
                    SafeNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(LocalPosition)));
                    break;

                // TEXT and USERNAME both carry string payloads.
                case RecorderEventProperty.TEXT:
                    Text = ((UpdateStringEvent)updateEvent).Data;
                    SafeNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(Text)));
                    break;
                case RecorderEventProperty.USERNAME:
                    Username = ((UpdateStringEvent)updateEvent).Data;
                    SafeNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(Username)));
                    break;

                case RecorderEventProperty.MINIMIZED:
                    Minimized = ((UpdateBoolEvent)updateEvent).Data;
                    SafeNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(Minimized)));
                    break;
            }
        }

        public void AbortDeletion() { }

        public void MarkForDeletion() { }
    }
}

/*
 * Base class for replayed annotations. It keeps the ID and visibility and raises PropertyChanged
 * by name when a recorded update changes them; subclasses extend HandleEvent for their own
 * properties.
 */
using Newtonsoft.Json.Linq;
using Scope.Core;
using System.ComponentModel;
using UnityEngine;

namespace Scope.RemoteAR.SessionPlayback
{
    public abstract class PlaybackAnnotation : IAnnotation, INotifyPropertyChanged, IRecordable
    {
        private readonly Transform parent;

        public PlaybackAnnotation(Transform parent)
        {
            this.parent = parent;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsVisible { get; protected set; }

        protected void SafeNotifyPropertyChanged(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        public int ID { get; set; }
        /// <summary>
        /// Uses a direct cast, so the argument must be an update event; AnnotationPlayer only
        /// forwards update events here. Only VISIBLE is applied at this level.
        /// </summary>
        public virtual void HandleEvent(RecorderEvent evnt)
        {
            UpdateRecorderEvent updateEvent = (UpdateRecorderEvent)evnt;

            if (updateEvent != null && updateEvent.RecorderEventProperty == RecorderEventProperty.VISIBLE)
            {
                IsVisible = ((UpdateBoolEvent)updateEvent).Data;
                SafeNotifyPropertyChanged(new PropertyChangedEventArgs(nameof(IsVisible)));

            }
        }
        public void Delete() { }
    }
}

/*
 * View model that exposes a speech bubble annotation's colour, position, username, minimized state
 * and text, passing reads and writes through to the annotation. Text can be written only when the
 * annotation allows editing, and it is processed before it is stored. Property changes raised by
 * the annotation are republished under the view model's own property names.
 */
using System;
using System.ComponentModel;
using Scope.Core;
using UnityEngine;

namespace Scope.RemoteAR.UI.Annotation
{
    public class SpeechBubbleAnnotationViewModel : SelectableAnnotationViewModel<ISpeechBubbleAnnotation>
    {
        /// <summary>
        /// Character limit passed to Truncate when text is written.
        /// </summary>
        private const uint MAX_CHARACTER = 50;

        public Color Color => annotation.Color;

        public Vector3 LocalPosition
        {
            get => annotation.LocalPosition;

            set => annotation.LocalPosition = value;
        }

        public string Username
        {
            get => annotation.Username;

            set => annotation.Username = value;
        }

        public bool IsMinimized
        {
            get => annotation.Minimized;

            set => annotation.Minimized = value;
        }

        public string Text
        {
            get => annotation.Text;

            set
            {
                if (!annotation.CanEdit)
                    throw new InvalidOperationException("Can Not Edit SpeechBubble Text");
              
                // Newlines are replaced with spaces and the result is truncated using
                // MAX_CHARACTER before it reaches the annotation.
                var newValue = value.ReplaceNewLinesWithSpaces().Truncate(MAX_CHARACTER);

                annotation.Text = newValue;
            }
        }

        public SpeechBubbleAnnotationViewModel(ISpeechBubbleAnnotation annotation, IARViewportState arViewportState) : base(
            annotation, arViewportState)
        {
        }

        public void Maximize()
        {
            IsMinimized = false;
        }

        public void Minimized()
        {
            IsMinimized = true;
        }

        public void OnFinishedEditing()
        {
            if (!annotation.CanEdit)
                throw new InvalidOperationException();

            // Finishing an edit with null or empty text deletes the annotation instead of leaving
            // an empty bubble. A non-editable annotation throws before this check.
            if (string.IsNullOrEmpty(Text))
                annotation.Delete();
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);

            // Each annotation property name is mapped to the matching view model property and its
            // current value. Names that do not match reach only the base handler.
            if (e.PropertyName == nameof(LocalPosition))
                NotifyProperty(nameof(LocalPosition), LocalPosition);

            if (e.PropertyName == nameof(Text))
                NotifyProperty(nameof(Text), Text);

            // The annotation's Minimized change is republished as IsMinimized.
            if (e.PropertyName == nameof(Minimized))
                NotifyProperty(nameof(IsMinimized), IsMinimized);

            if (e.PropertyName == nameof(Username))
                NotifyProperty(nameof(Username), Username);

            if (e.PropertyName == nameof(Color))
                NotifyProperty(nameof(Color), Color);
        }
    }
}

/*
 * View model for a selectable highlight annotation, exposing its position, maximum size and a
 * display colour. The base handler deals with visibility first. Other annotation property changes
 * are then re-raised under the same names, and the colour is computed so that the deletion mark
 * shows as red.
 */
using System.ComponentModel;
using Foundation.Databinding;
using UnityEngine;
using UnityEngine.Networking;
using Scope.Core;
using Scope.RemoteAR.UI;
using Scope.RemoteAR.UI.Annotation;

namespace Scope.RemoteAR.UI.Annotation
{
    /// <summary>
    /// 	Handles data model of drawn highlights.
    /// </summary>
    public class HighlightAnnotationViewModel: SelectableAnnotationViewModel<IHighlightAnnotation>
    {
        #region Constructors

        public HighlightAnnotationViewModel(IHighlightAnnotation highlightAnnotation, IARViewportState arViewportState) : base(highlightAnnotation, arViewportState)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Current position of the highlight.
        /// </summary>
        public Vector3 LocalPosition
        {
            get
            {
                return annotation.LocalPosition;
            }
            set
            {
                // Writes straight through to the annotation; the view model keeps no copy of the
                // position.
                annotation.LocalPosition = value;
            }
        }

        public float MaxSize
        {
            get { return annotation.MaxSize; }
        }

        private Color CalculateColor()
        {
            // An annotation marked for deletion reads as Color.red whatever its own colour is;
            // otherwise it reads as its own colour. The cast throws InvalidCastException if the
            // annotation does not implement IDeletableAnnotation.
            if (((IDeletableAnnotation)annotation).IsMarkedForDeletion)
            {
                return Color.red;
            }
            return annotation.Color;
        }

        public Color Color
        {
            get { return CalculateColor(); }
        }

        #endregion

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);

            if (e.PropertyName == "LocalPosition")
            {
                NotifyProperty("LocalPosition", LocalPosition);
            }

            if (e.PropertyName == "MaxSize")
            {
                NotifyProperty("MaxSize", MaxSize);
            }
            else if (e.PropertyName == "IsMarkedForDeletion")
            {
                // Color is computed from the deletion mark, so a change to that mark must be
                // announced as a Color change for bound views to repaint.
                NotifyProperty("Color", Color);
            }
            else if (e.PropertyName == "Color")
            {
                NotifyProperty("Color", Color);
            }
        }
    }
}

/*
 * View model for an arrow annotation with selection support, exposing its position, scale and a
 * display colour. Annotation changes are mapped to notifications of the same name. The colour is
 * derived rather than stored, so a change to the deletion mark is announced again as a Color
 * change.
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
    public class ArrowAnnotationViewModel : SelectableAnnotationViewModel<IArrowAnnotation>
    {
        public ArrowAnnotationViewModel(IArrowAnnotation annotation, IARViewportState arViewportState) : base(annotation, arViewportState)
        {
        }

        public Vector3 LocalPosition
        {
            get { return annotation.LocalPosition;}
            // Writes straight through to the annotation; the view model keeps no copy.
            set { annotation.LocalPosition = value; }
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);

            if (e.PropertyName == "LocalPosition")
            {
                NotifyProperty("LocalPosition", LocalPosition);
            }
            else if (e.PropertyName == "LocalScale")
            {
                NotifyProperty("LocalScale", LocalScale);
            }
            else if (e.PropertyName=="IsMarkedForDeletion")
            {
                NotifyProperty("Color", Color);
            }
            else if (e.PropertyName == "Color")
            {
                NotifyProperty("Color", Color);
            }
        }

        /// <summary>
        /// Red overrides the annotation's own colour while it is marked for deletion. The cast
        /// throws InvalidCastException if the annotation is not an IDeletableAnnotation.
        /// </summary>
        private Color CalculateColor()
        {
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

        public Vector3 LocalScale
        {
            get { return annotation.LocalScale; }
        }
    }
}

/*
 * View model for a cursor annotation that exposes its world position and colour as read-only
 * values and re-raises changes to either as binding notifications.
 */
using Foundation.Databinding;
using System.ComponentModel;
using Scope.Core;
using UnityEngine;

namespace Scope.RemoteAR.UI.Annotation
{
    /// <summary>
    /// Handles data model of the drawn cursors.
    /// </summary>
    public class CursorAnnotationViewModel: AnnotationViewModel<ICursorAnnotation>
    {
        #region Constructors

        public CursorAnnotationViewModel(ICursorAnnotation annotation) : base(annotation)
        {
        }

        #endregion

        #region Properties

        public Vector3 WorldPosition
        {
            get { return annotation.WorldPosition; }
        }

        public Color Color
        {
            get { return annotation.Color; }
        }

        #endregion

        /// <summary>
        /// Each of these two annotation property names is re-raised under the same name on this
        /// view model.
        /// </summary>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "WorldPosition")
            {
                NotifyProperty("WorldPosition", WorldPosition);
            }

            else if (e.PropertyName == "Color")
            {
                NotifyProperty("Color", Color);
            }
        }
    }
}

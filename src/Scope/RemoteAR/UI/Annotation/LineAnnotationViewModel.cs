/*
 * View model for a drawn line annotation whose points, colour and width read and write straight
 * through to the annotation. The inherited handler forwards visibility, then this one re-raises
 * Points, Color and Width changes so bound views refresh. No values are cached here.
 */
using Foundation.Databinding;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.Networking;
using Scope.Core;
using Scope.RemoteAR.UI;
using Scope.RemoteAR.UI.Annotation;

namespace Scope.RemoteAR.UI.Annotation
{
    /// <summary>
    /// 	Handles data model of drawn lines.
    /// </summary>
    public class LineAnnotationViewModel: AnnotationViewModel<ILineAnnotation>
    {
        #region Constructors

        public LineAnnotationViewModel(ILineAnnotation annotation) : base(annotation)
        { 
        }

        #endregion

        #region Properties

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Calling the base handler first keeps IsVisible notifications working for lines.
            base.OnPropertyChanged(sender, e);

            if (e.PropertyName == "Points")
            {
                NotifyProperty("Points", Points);
            }

            else if (e.PropertyName == "Color")
            {
                NotifyProperty("Color", Color);
            }

            else if (e.PropertyName == "Width")
            {
                NotifyProperty("Width", Width);
            }
        }

        /// <summary>
        /// The getter returns the annotation's own sequence object, not a snapshot taken by this
        /// view model.
        /// </summary>
        public IEnumerable<Vector3> Points
        {
            set
            {
                annotation.Points = value;
            }

            get
            {
                return annotation.Points;
            }
        }

        public Color Color
        {
            get
            {
                return annotation.Color;
            }
            set
            {
                annotation.Color = value;
            }
        }

        public float Width
        {
            get
            {
                return annotation.Width;
            }
            set
            {
                annotation.Width = value;
            }
        }

    #endregion
}
}

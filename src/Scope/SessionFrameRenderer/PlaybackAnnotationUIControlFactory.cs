/*
 * Unity component that builds annotation views for session playback from prefabs assigned in the
 * inspector. BuildControl maps each of five annotation view interfaces to its prefab, instantiates
 * that prefab under the given transform and returns the matching view component. Any other
 * requested type throws ArgumentException. Its build events accept handlers and drop them, so no
 * handler is ever called.
 */
using System;
using System.Reflection;
using Scope.Core;
using Scope.Core.UI;
using Scope.RemoteAR.UI.Annotation;
using UnityEngine;

namespace Scope.SessionFrameRenderer
{
    public class PlaybackAnnotationUIControlFactory : MonoBehaviour, IUIControlFactory
    {
        [SerializeField] private GameObject ArrowPrefab;
        [SerializeField] private GameObject CursorPrefab;
        [SerializeField] private GameObject LinePrefab;
        [SerializeField] private GameObject HighlightPrefab;
        [SerializeField] private GameObject SpeechBubblePrefab;

        public Assembly Assembly => throw new NotImplementedException();

        public event EventHandler<BuildControlEventArgs> OnBuildControl
        {
            add {}
            remove {}
        }

        public event EventHandler<BuildControlEventArgs> OnPostBuildControl
        {
            add { }
            remove { }
        }

        public T BuildControlWithoutCaching<T>(Transform transform) where T : IView
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The type is matched exactly against each interface, so a derived or other interface type
        /// falls through to the exception.
        /// </summary>
        public T BuildControl<T>(Transform transform) where T : IView
        {
            var controlType = typeof(T);

            if (controlType == typeof(IArrowAnnotationView))
            {
                // Instantiating with a parent keeps the prefab's local position, rotation and
                // scale relative to that parent.
                var ArrowObject = Instantiate(ArrowPrefab, transform);
                // The cast goes through object because the compiler cannot convert the concrete
                // view class to the type parameter T directly.
                return (T)(object)ArrowObject.GetComponent<ArrowAnnotationView>();
            }

            if (controlType == typeof(ILineAnnotationView))
            {
                var lineObject = Instantiate(LinePrefab, transform);
                return (T)(object)lineObject.GetComponent<LineAnnotationView>();
            }

            if (controlType == typeof(ICursorAnnotationView))
            {
                var cursorObject = Instantiate(CursorPrefab, transform);
                return (T)(object)cursorObject.GetComponent<CursorAnnotationView>();
            }

            if (controlType == typeof(IHighlightAnnotationView))
            {
                var highlightObject = Instantiate(HighlightPrefab, transform);
                return (T)(object)highlightObject.GetComponent<HighlightAnnotationView>();
            }

            if (controlType == typeof(ISpeechBubbleAnnotationView))
            {
                var speechBubbleObject = Instantiate(SpeechBubblePrefab, transform);
                return (T)(object)speechBubbleObject.GetComponent<SpeechBubbleAnnotationView>();
            }

            // The message names the requested type.
            throw new ArgumentException("Cannot build " + controlType);
        }
    }
}

/*
 * Base Unity component shared by the annotation views. It exposes the bound view model, the
 * object's active state and transform, and destroys its own game object on cleanup. It can set a
 * render layer across a whole hierarchy, and it shows or hides the view by activating or
 * deactivating the game object.
 */
using System;
using System.Collections.Generic;
using Scope.Core.UI;
using UnityEngine;

namespace Scope.RemoteAR.UI.Annotation
{
    public abstract class AnnotationView : MonoBehaviour, IAnnotationView
    {
        public abstract IAnnotationViewModel AnnotationViewModel { get; }

        protected virtual bool VisiblySelected { get; set; }

        public bool IsActiveInHierarchy => gameObject.activeInHierarchy;

        public Transform Transform => gameObject.transform;

        public virtual void CleanUp()
        {
            Destroy(gameObject);
        }

        public void Hide()
        {
            throw new NotImplementedException();
        }

        public void Show()
        {
            throw new NotImplementedException();
        }

        IEnumerable<T> IView.GetComponentsInChildren<T>(bool includeInactive)
        {
            return base.GetComponentsInChildren<T>(includeInactive);
        }

        public void SetLayer(int layer)
        {
            // Walks depth-first through every descendant, because setting the layer on one game
            // object leaves its children on their old layer.
            void RecursiveSetLayer(Transform currentTransform)
            {
                currentTransform.gameObject.layer = layer;

                foreach (Transform child in currentTransform)
                    RecursiveSetLayer(child);
            }

            RecursiveSetLayer(transform);
        }

        protected void ApplyIsVisible(bool isVisible)
        {
            // Deactivating the game object also stops Update and LateUpdate on every component of
            // the view until it is shown again.
            gameObject.SetActive(isVisible);
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace Scope.Core.UI
{
    /// <summary>
    /// Base view that shows and hides by toggling its GameObject.
    /// </summary>
    public abstract class BaseView : MonoBehaviour, IView
    {
        bool hasBeenCleanedUp = false;

        /// <summary>
        /// Safe to call more than once; later calls only log a warning. The object is deactivated
        /// before Destroy because Destroy takes effect at the end of the frame.
        /// </summary>
        public virtual void CleanUp()
        {
            if (!hasBeenCleanedUp)
            {
                gameObject.SetActive(false);
                Destroy(gameObject);
            }
            else
            {
                Debug.LogWarning("Attempting to CleanUp Already Destroyed View");
            }
            hasBeenCleanedUp = true;
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// A wrapper to MonoBehaviour GetComponentsInChildren that returns the requested object type
        /// The MonoBehaviour call is being overloaded by our wrapper, so we have to explictly call GetComponentsInChildren when we use it.
        /// </summary>
        IEnumerable<T> IView.GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive);
        }

        /// <summary>
        /// Reflects the parent hierarchy too, not just this object's own active flag.
        /// </summary>
        public virtual bool IsActiveInHierarchy
        {
            get { return gameObject.activeInHierarchy; }
        }

        public virtual Transform Transform
        {
            get { return gameObject.transform; }
        }
    }
}

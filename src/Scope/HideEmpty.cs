/*
 * Makes its CanvasGroup fully transparent whenever the watched Text is null-text, empty or only
 * whitespace. This is checked every frame, also in edit mode, and with no Text assigned the group
 * stays visible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
    [RequireComponent(typeof(CanvasGroup))]
    [ExecuteInEditMode]
    public class HideEmpty : MonoBehaviour
    {
        bool watchedSet;
        CanvasGroup canvasGroup;
        [SerializeField, HideInInspector]
        private Text Watched;
        public Text WatchedText
        {
            get
            {
                return Watched;
            }
            set
            {
                Watched = value;
                // watchedSet caches the null check so Update only calls Empty() when there is a
                // Text to read.
                watchedSet = Watched != null;
            }
        }

        void Awake()
        {
            // The serialized field can be set without going through the property, so the flag is
            // recomputed here.
            watchedSet = Watched != null;
            canvasGroup = GetComponent<CanvasGroup>();
        }

        void Update()
        {
            // Only alpha changes; the group's interactivity and raycast blocking are left as they
            // are.
            canvasGroup.alpha = watchedSet && Empty() ? 0 : 1;
        }

        bool Empty()
        {
            return Watched.text == null || Watched.text.Trim() == "";
        }
    }
}

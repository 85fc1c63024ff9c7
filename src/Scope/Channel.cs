using Scope.Publishing;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace Scope
{
    /// <summary>
    /// A group of animations bound to one GameObject. Each animation keeps a back-reference to the
    /// channel and that object.
    /// </summary>
    [Serializable]
    public class Channel : ISerializationCallbackReceiver
    {
        /// <summary>
        /// Gets the animations defined in this Channel
        /// </summary>
        public ReadOnlyCollection<ScopeAnimation> Animations
        {
            // This is a read-only wrapper over the live list, so later changes still show through
            // it.
            get { return animations.AsReadOnly(); }
        }

        #region Gameobject and associated ScopeAsset
        /// <summary>
        /// The GameObject that this Channel is expected to run on
        /// </summary>
        [WorkLinkPublish]
        [SerializeField]
        protected GameObject _gameObject;
        /// <summary>
        /// The GameObject that this Channel is expected to run on
        /// </summary>            
        public GameObject gameObject
        {
            get
            {
                if (_gameObject == null)
                {
                    // Logs a warning on every read while the object is missing, but still returns
                    // null.
                    Debug.LogWarning("Channel: There may have been serialization Errors. The Channel's Associated GameObject is Missing!");
                }

                return _gameObject;
            }
            set
            {
                this._gameObject = value;
            }
        }

        private ScopeAsset _scopeAsset;
        private bool _scopeElementSet = false;
        /// <summary>
        /// Convenient access to the ScopeElement within the GameObject of this Channel
        /// </summary>
        public ScopeAsset scopeAsset
        {
            get
            {
                // The component is looked up only once. A missing ScopeAsset is logged once and
                // then cached as null.
                if (!_scopeElementSet && gameObject != null)
                {
                    _scopeAsset = gameObject.GetComponent<ScopeAsset>();
                    _scopeElementSet = true;

                    if (_scopeAsset == null)
                    {
                        Debug.LogException(new Exception("[Channel]: Could not find its ScopeAsset"));
                    }
                }

                return _scopeAsset;
            }   
        }
        #endregion

        [WorkLinkPublish]
        [SerializeField]
        private List<ScopeAnimation> animations = new List<ScopeAnimation>();

        /// <summary>
        /// Replace all the current ScopeAnimations with the supplied ScopeAnimations.
        /// </summary>
        /// <param name="animations"></param>
        public void SetAnimations(IEnumerable<ScopeAnimation> animations)
        {
            // Clearing first makes this a replacement. Passing this channel's own Animations would
            // empty it before the loop reads it.
            this.animations.Clear();

            foreach (ScopeAnimation anim in animations)
            {
                AddAnimation(anim);
            }
        }

        /// <summary>
        /// ISerializationCallbackReceiver method
        /// </summary>
        public void OnBeforeSerialize()
        {

        }

        /// <summary>
        /// ISerializationCallbackReceiver method
        /// </summary>
        public void OnAfterDeserialize()
        {
            // Destroy null references
            animations.RemoveAll(item => item == null);

            // Serialized animations lose their channel link, so it is restored here after nulls
            // are removed.
            foreach (var anim in Animations)
            {
                anim.channel = this;
            }
        }

        /// <summary>
        /// Prepares this Channel for use at runtime.
        /// </summary>
        public void Activate()
        {
            foreach (var anim in Animations)
            {
                // Copies the channel's object into each animation, which may be missing when
                // deserialization happens.
                anim.gameObject = anim.channel.gameObject;
            }  
        }

        /// <summary>
        /// Adds all Animations from another Channel to this one
        /// </summary>
        /// <param name="other"></param>
        public void MergeIn(Channel other)
        {
            // The animations are re-parented to this channel but not removed from the other, so
            // both lists hold them.
            foreach (ScopeAnimation anim in other.Animations)
            {
                AddAnimation(anim);
            }
        }

        /// <summary>
        /// Adds a ScopeAnimation to this Channel
        /// </summary>
        /// <param name="animation"></param>
        public void AddAnimation(ScopeAnimation animation)
        {
            // Duplicates are not checked, so the same animation can be added twice.
            animations.Add(animation);

            animation.channel = this;
            animation.gameObject = animation.channel.gameObject;
        }

        /// <summary>
        /// Removes a ScopeAnimation from this Channel
        /// </summary>
        /// <param name="animation"></param>
        public void RemoveAnimation(ScopeAnimation animation)
        {
            // The animation keeps its channel and gameObject references after removal.
            animations.Remove(animation);
        }
    }
}

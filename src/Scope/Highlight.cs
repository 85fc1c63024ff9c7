/*
 * Settings bundle that a highlight service receives when an animation registers a highlight.
 */
using System;
using UnityEngine;

namespace Scope
{
    public class Highlight
    {
        public Color Color;
        /// <summary>
        /// A delegate, so the object is looked up each time it is called rather than fixed at
        /// registration.
        /// </summary>
        public Func<GameObject> GetGameObject;

        /**
         * Scale factor.
         */
        public float Scale;

        /**
         * Command buffer for rendering technique.
         */
        public UnityEngine.Rendering.CommandBuffer Buffer;

        public bool AutomaticallyAnimate = false;

        /**
         * Offset factor.
         */
        public Vector3 Offset = Vector3.zero;

        public MaterialPropertyBlock MaterialBlock = new MaterialPropertyBlock();
    }
}

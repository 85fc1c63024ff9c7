/*
 * A serializable set of four float insets. The constructor takes them in the order left, right,
 * top, bottom.
 */
using System;

namespace Scope.Core.UI
{
    [Serializable]
    public struct Padding
    {
        public float Left;
        public float Right;
        public float Top;
        public float Bottom;

        public Padding(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }
    }
}

/*
 * Delegate type for a callback that returns a Transform on demand.
 */
using UnityEngine;

namespace Scope
{
    public delegate Transform ContentTransformProvider();
}

/*
 * Reports Canvas as its component type and holds a static, empty array of component serializers.
 */
using Newtonsoft.Json.Linq;
using Scope.BundleLoader.Components;
using System;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class CanvasSerializer
    {
        public Type componentType => typeof(Canvas);

        private static readonly IUnityComponentSerializer[] COMPONENT_SERIALIZERS = new IUnityComponentSerializer[]
        {
        };
    }
}

/*
 * Builds a callout view from the callout data deserialized for one node.
 */
using Scope.UI;
using UnityEngine;

namespace Scope.BundleLoader
{
    public interface ICalloutBuilder
    {
        public BaseCalloutView Build(ICalloutData data);
    }
}

/*
 * Registry from integer id to built callout view, with Try-pattern lookup and clearing.
 */
using Scope.UI;

namespace Scope.BundleLoader
{
    public interface ICalloutLookup
    {
        void Add(int id, BaseCalloutView callout);
        bool TryGetValue(int id, out BaseCalloutView callout);
        void Clear();
    }
}

/*
 * Lists every loaded UntypedPropertyBinding through Resources.FindObjectsOfTypeAll, which includes
 * inactive objects and assets, not only active scene objects.
 */
using Scope.Core;
using System.Collections.Generic;
using UnityEngine;

namespace Scope.UI
{
    public class PropertyBindingLocator : ServiceBase, IPropertyBindingLocator
    {
        public IEnumerable<UntypedPropertyBinding> FindAll()
        {
            return Resources.FindObjectsOfTypeAll<UntypedPropertyBinding>();
        }
    }
}

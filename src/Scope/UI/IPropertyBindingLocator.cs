/*
 * Service that returns all the untyped property bindings it finds.
 */
using System.Collections.Generic;
using Scope.UI;
using Scope.Core;

namespace Scope.UI
{
	public interface IPropertyBindingLocator : IService
	{
		IEnumerable<UntypedPropertyBinding> FindAll();
	}
}

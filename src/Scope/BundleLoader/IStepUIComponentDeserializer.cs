/*
 * Turns one JSON property into a step UI component.
 */
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
	public interface IStepUIComponentDeserializer
	{
		public IStepUIComponent DeserializeUIComponent(JProperty property);
	}
}

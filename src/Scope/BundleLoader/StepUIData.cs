/*
 * Builds the UI for one step from a JSON property whose name is the step guid. The value names its
 * active template under "active"; each property of that template's object is deserialized in turn,
 * and those that come back null are dropped. An absent, empty or "None" template leaves the step
 * with no components, while a named template that is missing throws FailedToCreateStepUIException.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Scope.Core;

namespace Scope.BundleLoader
{
	public class StepUIData : IStepUIData
    {
        public static string ACTIVE_TEMPLATE_KEY = "active";
        public static string NONE_TEMPLATE_NAME = "None";

		private readonly List<IStepUIComponent> components = new List<IStepUIComponent>();

        public Guid StepID { get; }
		public string ActiveTemplateName { get; }
        public IEnumerable<IStepUIComponent> Components => components;

        public StepUIData(JProperty prop, IStepUIComponentDeserializer componentDeserializer)
        {
            // A property name that is not a guid makes the constructor throw.
            StepID = new Guid(prop.Name);
            var jToken = prop.Value;
            ActiveTemplateName = jToken.Value<string>(ACTIVE_TEMPLATE_KEY);

            if(!string.IsNullOrEmpty(ActiveTemplateName) && ActiveTemplateName != NONE_TEMPLATE_NAME)
            {
                var uiTemplateValueToken = jToken[ActiveTemplateName];
                if(uiTemplateValueToken != null)
                {
                    // Each child is cast to a property, e.g. "NextStep": {...}, whose name picks
                    // the component type.
                    foreach (JProperty property in uiTemplateValueToken)
                    {
                        var component = componentDeserializer.DeserializeUIComponent(property);
                        if (component != null)
                        {
                            components.Add(component);
                        }
                    }
                }
                else
                {
                    throw new FailedToCreateStepUIException("Could not find Step UI Data for Active Template " + ActiveTemplateName);
                }
			}
		}
    }
}

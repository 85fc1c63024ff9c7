/*
 * Maps JSON component properties to component objects by property name. At construction it scans
 * an assembly, by default its own, for classes marked with StepUIComponentAttribute and records
 * each key against its type. Each property is then converted by Json.NET to the type registered
 * under its name, and unknown names or conversion errors are logged and give null instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Scope.Core;
using UnityEngine;

namespace Scope.BundleLoader
{
	public class StepUIComponentDeserializer : IStepUIComponentDeserializer
	{
		private readonly Dictionary<string, Type> ComponentTypes = new Dictionary<string, Type>();

		public StepUIComponentDeserializer(Assembly assembly)
		{
			CollectComponents(assembly);
		}

		public StepUIComponentDeserializer()
        {
			CollectComponents(GetType().Assembly);
        }

		private void CollectComponents(Assembly assembly)
        {
			foreach (Type type in assembly.GetTypes())
			{
				StepUIComponentAttribute stepUIComponentAttribute = GetStepUIComponentAttribute(type);
				if (stepUIComponentAttribute != null)
				{
					// Indexer assignment means a repeated key keeps the last type scanned instead
					// of throwing.
					ComponentTypes[stepUIComponentAttribute.Key] = type;
				}
			}
		}

		private StepUIComponentAttribute GetStepUIComponentAttribute(Type type)
        {
			return type.GetCustomAttributes(typeof(StepUIComponentAttribute), false).FirstOrDefault() as StepUIComponentAttribute;
        }

		public IStepUIComponent DeserializeUIComponent(JProperty property)
        {
			if(ComponentTypes.TryGetValue(property.Name, out var type))
			{
				try
				{
					// A null value, or a type that does not implement IStepUIComponent, also
					// yields null.
					return property.Value?.ToObject(type) as IStepUIComponent;
				}
				catch (Exception e)
				{
					Debug.LogError($"Error parsing component: \n{property.ToString(Formatting.Indented)}\n{e.Message}\n{e.StackTrace}");
                    return null;
				}
			}

			Debug.LogWarning($"Unsupported component: {property.Name}");
			return null;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader
{
    public static class StepUIComponentHelpers
    {

		/// <summary>
		/// Parses a color from the JObject as a string
		/// If there are any errors, return the default color
		/// </summary>
		/// <param name="componentData"></param>
		/// <param name="colorKey"></param>
		/// <param name="alphaKey"></param>
		/// <param name="defaultValue"></param>
		public static Color ParseColor(JObject componentData, string colorKey, string alphaKey, Color defaultValue)
		{
			try
			{
				var colorProperty = componentData[colorKey]?.ToObject<StepUIComponentProperty<string>>();
				var alphaProperty = componentData[alphaKey]?.ToObject<StepUIComponentProperty<float>>();
				return ParseColor(colorProperty, alphaProperty, defaultValue);
			}
			catch (Exception e)
            {
                Debug.LogError($"Error parsing {colorKey}\n{e.Message}\n{e.StackTrace}");
                return defaultValue;
            }
		}

		/// <summary>
		/// Parses a color from the JObject as a string
		/// If there are any errors, return the default color
		/// </summary>
		/// <param name="componentData"></param>
		/// <param name="colorKey"></param>
		/// <param name="defaultValue"></param>
		public static Color ParseColor(JObject componentData, string colorKey, Color defaultValue)
		{
			try
			{
				var colorProperty = componentData[colorKey]?.ToObject<StepUIComponentProperty<string>>();
				return ParseColor(colorProperty, null, defaultValue);
			}
			catch (Exception e)
			{
				Debug.LogError($"Error parsing {colorKey}\n{e.Message}\n{e.StackTrace}");
				return defaultValue;
			}
		}

		/// <summary>
		/// With no colour property the default colour is kept, but a present alpha still overrides
		/// its alpha. A colour property whose value is not a valid hex string throws.
		/// </summary>
		private static Color ParseColor(StepUIComponentProperty<string> colorProperty, StepUIComponentProperty<float> alphaProperty, Color defaultValue)
        {
			var colorLookup = defaultValue;
			if (colorProperty is not null)
			{
				if (!ColorUtility.TryParseHtmlString(colorProperty.Value, out colorLookup))
				{
					throw new FormatException($"String \"{colorProperty?.Value}\" is not a valid hex code");
				}
			}
			if (alphaProperty is not null)
			{
				colorLookup.a = NormalizeAlpha(alphaProperty.Value);
            }
			
			return colorLookup;
		}

		/// <summary>
		/// Alpha given to us from json is in 0-100 scale. Convert to 0-1 scale.
		/// </summary>
		/// <param name="alpha"></param>
		/// <returns></returns>
		public static float NormalizeAlpha(float alpha)
		{
            return alpha / 100;
        }

		/// <summary>
		/// Given a componentData of JObject, find a key. Parse out the value from json as a StepUIComponentProperty. Return the value.
		/// If there are any errors return the default value of the property.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="componentData"></param>
		/// <param name="key"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public static T ParseValue<T>(this JObject componentData, string key, T defaultValue) where T : struct
        {
			T? lookup = null;
			try
			{
				lookup = componentData[key]?.ToObject<StepUIComponentProperty<T?>>()?.Value;
			}
            catch (Exception e)
            {
				Debug.LogError($"Error parsing {key}\n{e.Message}\n{e.StackTrace}");
			}

			return (lookup ?? defaultValue);
        }

		/// <summary>
		/// Given a componentData of JObject, find a key. Parse out the value from json as a StepUIComponentProperty. Return the value.
		/// If there are any errors return the default value of the property.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="componentData"></param>
		/// <param name="key"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public static T ParseClass<T>(this JObject componentData, string key, T defaultValue = null) where T : class
		{
			T lookup = default(T);
			try
			{
				lookup = componentData[key]?.ToObject<StepUIComponentProperty<T>>()?.Value;
			}
			catch (Exception e)
            {
				Debug.LogError($"Error parsing {key}\n{e.Message}\n{e.StackTrace}");
			}

			return (lookup ?? defaultValue);
		}

		/// <summary>
		/// Given a JObject, parse a guid from the key. All guids should be parsed as strings in the Step Definition File.
		/// </summary>
		/// <param name="componentData"></param>
		/// <param name="key"></param>
		public static Guid ParseGuid(this JObject componentData, string key)
        {
			var lookup = ParseClass(componentData, key, string.Empty);
			if (lookup == "none")
				return Guid.Empty;
            try
			{
				return lookup.IsNullOrEmpty() ? Guid.Empty : new Guid(lookup);
			}
            catch (Exception e)
			{
				Debug.LogError($"Error parsing {key} with value {lookup} as a guid\n{e.Message}\n{e.StackTrace}");
				return Guid.Empty;
			}
		}

		/// <summary>
		/// Given a JObject, collect all the properties. Find all the ids denoted by the keys. Assume the keys of the component data
		/// are formatted with some id. 
		/// </summary>
		/// <param name="componentData"></param>
		public static IEnumerable<int> CollectUniqueIds(this JObject componentData)
		{
			return componentData.Properties()
				.Select(property => ParseId(property.Name))
				.Where(id => id.HasValue)
				.Select(id => id.Value)
				.Distinct();
		}

		/// <summary>
		/// Returns the first number found in the key, or null if the key holds none.
		/// </summary>
		/// <param name="key"></param>
		public static int? ParseId(string key)
        {
			Match m = new Regex("\\d+").Match(key);
			return int.TryParse(m.Value, out var id) ? id : (int?)null;
        }
	}
}

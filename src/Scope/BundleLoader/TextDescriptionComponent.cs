/*
 * Describes a step UI text panel that is read only from JSON, through the private converter named
 * in the attribute. The converter fills every property from a named key with a fallback value.
 * UIVariables remains null until InitializeAsync stores the one from the dependencies, and that
 * method completes synchronously. CleanUp does nothing, and serializing back to JSON throws.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Scope.Core;
using UnityEngine;

namespace Scope.BundleLoader
{
	[StepUIComponent(COMPONENT_NAME)]
	[JsonConverter(typeof(TextDescriptionComponentConverter))]
	public class TextDescriptionComponent : ITextDescriptionComponent
	{
		public string DescriptionTemplate { get; private set; }
		public string LayoutPreset { get; private set; }
		public int FontSize { get; private set; }
		public AlignmentType TextAlignment { get; private set; }
		public Color TextColor { get; private set; }
		public Color BackgroundColor { get; private set; }
		public Color ShadowColor { get; private set; }
		public bool Visible { get; private set; }
		public IUIVariables UIVariables { get; private set; }

		public Task InitializeAsync(StepUIComponentDependencies dependencies)
		{
			this.UIVariables = dependencies.UIVariables;
			return Task.CompletedTask;
		}

		public void CleanUp()
		{
		}

		private class TextDescriptionComponentConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType)
			{
				// The match is on the exact type, so subclasses are not handled by this converter.
				return objectType == typeof(TextDescriptionComponent);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				JObject jObject = JObject.Load(reader);

				// The third argument is the fallback handed to the helper for that key. The
				// fallbacks are an empty description and preset, font size 16, Middle alignment,
				// white text, gray background, black shadow, and not visible.
				var description = StepUIComponentHelpers.ParseClass<string>(jObject, DESCRIPTION_KEY, "");
				var preset = StepUIComponentHelpers.ParseClass<string>(jObject, PRESET_KEY, "");
				var fontSize = StepUIComponentHelpers.ParseValue<int>(jObject, FONT_SIZE_KEY, 16);
				var alignment = StepUIComponentHelpers.ParseValue<AlignmentType>(
					jObject,
					TEXT_ALIGNMENT_KEY,
					AlignmentType.Middle
				);
				// Each color combines two keys, one for the color and one for its alpha.
				var textColor = StepUIComponentHelpers.ParseColor(
					jObject,
					TEXT_COLOR_KEY,
					TEXT_ALPHA_KEY,
					Color.white
				);
				var backgroundColor = StepUIComponentHelpers.ParseColor(
					jObject,
					BACKGROUND_COLOR_KEY,
					BACKGROUND_ALPHA_KEY,
					Color.gray
				);
				var shadowColor = StepUIComponentHelpers.ParseColor(
					jObject,
					SHADOW_COLOR_KEY,
					SHADOW_ALPHA_KEY,
					Color.black
				);
				var visible = StepUIComponentHelpers.ParseValue<bool>(jObject, VISIBLE_KEY, false);

				// The private setters are reachable here because the converter is nested inside
				// the component.
				return new TextDescriptionComponent()
				{
					DescriptionTemplate = description,
					LayoutPreset = preset,
					FontSize = fontSize,
					TextAlignment = alignment,
					TextColor = textColor,
					BackgroundColor = backgroundColor,
					ShadowColor = shadowColor,
					Visible = visible
				};
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new InvalidOperationException("Step UI components only support deserialization");
			}
		}

		/// <summary>
		/// COMPONENT_NAME is the name given to the StepUIComponent attribute. The other keys are
		/// literal JSON property names, and several of them contain spaces.
		/// </summary>
		public const string COMPONENT_NAME = "TextDescription";
		public const string DESCRIPTION_KEY = "description";
		public const string TEXT_COLOR_KEY = "text color";
		public const string TEXT_ALPHA_KEY = "text alpha";
		public const string TEXT_ALIGNMENT_KEY = "text alignment";
		public const string FONT_SIZE_KEY = "font size";
		public const string BACKGROUND_COLOR_KEY = "background color";
		public const string BACKGROUND_ALPHA_KEY = "background alpha";
		public const string SHADOW_COLOR_KEY = "shadow color";
		public const string SHADOW_ALPHA_KEY = "shadow alpha";
		public const string PRESET_KEY = "preset";
		public const string VISIBLE_KEY = "visible";
	}
}

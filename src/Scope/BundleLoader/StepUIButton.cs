/*
 * Builds one button's settings from a component's JSON, reading keys formed from the button id and
 * a fixed suffix; e.g. an id "primary" reads "primary button text color". A missing or unparsable
 * key falls back to a default: empty text, empty link guid, white text, grey background, black
 * shadow, hidden.
 */
using System;
using Newtonsoft.Json.Linq;
using Scope.Core;
using UnityEngine;

namespace Scope.BundleLoader
{
	public class StepUIButton : IStepUIButton
	{
		public string TextTemplate { get; }

		public bool Visible { get; }

		/// <summary>
		/// Action is not read from JSON; only code in this assembly can set it.
		/// </summary>
		public IStepUIAction Action { get; internal set; }

		public Color TextColor { get; }

		public Color ShadowColor { get; }

		public Color BackgroundColor { get; }

		public Guid Link { get; }

		public StepUIButton(JObject componentData, string buttonId)
		{
			var textTemplate = StepUIComponentHelpers.ParseClass(componentData, $"{buttonId} button text", string.Empty);
			TextTemplate = textTemplate;
			// The value "none", an empty value or a malformed guid all give Guid.Empty.
			Link = StepUIComponentHelpers.ParseGuid(componentData, $"{buttonId} button link");
			TextColor = StepUIComponentHelpers.ParseColor(componentData, $"{buttonId} button text color", $"{buttonId} button text alpha", Color.white);
			BackgroundColor = StepUIComponentHelpers.ParseColor(componentData, $"{buttonId} button background color", $"{buttonId} button background alpha", Color.grey);
			ShadowColor = StepUIComponentHelpers.ParseColor(componentData, $"{buttonId} button shadow color", $"{buttonId} button shadow alpha", Color.black);
			Visible = StepUIComponentHelpers.ParseValue(componentData, $"{buttonId} button visible", false);
		}
	}
}

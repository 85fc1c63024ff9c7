/*
 * Holds a step UI's OK and cancel buttons plus its visibility. Objects are created only through
 * the nested JSON converter, which builds both StepUIButton instances and Visible. InitializeAsync
 * depends on those buttons existing, so it must run after deserialization. Initialization binds
 * each button to a navigation action: OK either finishes the procedure or moves to the next step,
 * and cancel jumps to a linked step or goes back one step.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Scope.Core;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
	[StepUIComponent(COMPONENT_NAME)]
	[JsonConverter(typeof(ButtonsComponentConverter))]
	public class ButtonsComponent : IButtonsComponent
	{
		public const string COMPONENT_NAME = "Buttons";
		public const string FINISH_PROCEDURE_TEMPLATE_NAME = "Finish Procedure";
		/// <summary>
		/// Set only by the converter, and false when the JSON gives no usable value.
		/// </summary>
		public bool Visible { get; private set;}
		public const string OK_TEXT_KEY = "ok button text";
		public const string OK_TEXT_COLOR_KEY = "ok button text color";
		public const string OK_TEXT_ALPHA_KEY = "ok button text alpha";
		public const string OK_BACKGROUND_COLOR_KEY = "ok button background color";
		public const string OK_BACKGROUND_ALPHA_KEY = "ok button background alpha";
		public const string OK_SHADOW_COLOR_KEY = "ok button shadow color";
		public const string OK_SHADOW_ALPHA_KEY = "ok button shadow alpha";
		public const string CANCEL_TEXT_KEY = "cancel button text";
		public const string CANCEL_TEXT_COLOR_KEY = "cancel button text color";
		public const string CANCEL_TEXT_ALPHA_KEY = "cancel button text alpha";
		public const string CANCEL_BACKGROUND_COLOR_KEY = "cancel button background color";
		public const string CANCEL_BACKGROUND_ALPHA_KEY = "cancel button background alpha";
		public const string CANCEL_SHADOW_COLOR_KEY = "cancel button shadow color";
		public const string CANCEL_SHADOW_ALPHA_KEY = "cancel button shadow alpha";
		public const string CANCEL_BUTTON_LINK_KEY = "cancel button link";
		public const string CANCEL_BUTTON_VISIBLE_KEY = "cancel button visible";
		public const string VISIBLE_KEY = "visible";

		IStepUIButton IButtonsComponent.OkButton => OkButton;
		IStepUIButton IButtonsComponent.CancelButton => CancelButton;

		public StepUIButton OkButton { get; private set; }
		public StepUIButton CancelButton { get; private set; }

		public IUIVariables UIVariables { get; private set; }

		/// <summary>
		/// Completes synchronously. It assumes OkButton and CancelButton were built by the
		/// converter; on an instance made any other way, the OK assignment throws
		/// NullReferenceException.
		/// </summary>
		public Task InitializeAsync(StepUIComponentDependencies dependencies)
		{
			UIVariables = dependencies.UIVariables;

			// Exact, case-sensitive match on the template name. Any other name, including null,
			// gives NextStepAction.
			if (dependencies.TemplateName == FINISH_PROCEDURE_TEMPLATE_NAME)
			{
				OkButton.Action = new FinishProcedureAction();
			}
			else
			{
				OkButton.Action = new NextStepAction();
			}

			// An empty Guid means no link, so cancel acts as a back button.
			if (CancelButton.Link != Guid.Empty)
			{
				if (dependencies.StepLookup.TryGetScopeFlowStep(CancelButton.Link, out var nextStep))
				{
					CancelButton.Action = new GoToStepAction(nextStep.ID);
				}
				else
				{
					// When the link names no known step, the error is logged and
					// CancelButton.Action is left unchanged rather than falling back to
					// PreviousStepAction.
					Debug.LogError($"No step found for guid {CancelButton.Link}");
				}
			}
			else
			{
				CancelButton.Action = new PreviousStepAction();
			}

			return Task.CompletedTask;
		}

		public void CleanUp(){}

		/// <summary>
		/// Read-only converter: ReadJson builds the component from the raw JSON object, and
		/// WriteJson always throws.
		/// </summary>
		private class ButtonsComponentConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType)
			{
				return objectType == typeof(ButtonsComponent);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				var jObj = JObject.Load(reader);

				var buttonsComponent = new ButtonsComponent();

				// The prefixes "ok" and "cancel" are handed to StepUIButton together with the
				// whole object, so both buttons are read from the same JSON.
				buttonsComponent.OkButton = new StepUIButton(jObj, "ok");
				buttonsComponent.CancelButton = new StepUIButton(jObj, "cancel");

				buttonsComponent.Visible = ParseVisibleProperty(jObj);

				return buttonsComponent;
			}

			private bool ParseVisibleProperty(JObject componentData)
			{
				var jToken = componentData[VISIBLE_KEY];
				var visibleProperty = jToken?.ToObject<StepUIComponentProperty<bool?>>();
				// A missing "visible" entry, or one whose Value is null, yields false.
				return visibleProperty?.Value ?? false;
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new InvalidOperationException("Step UI components only support deserialization");
			}
		}
	}
}

using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Scope.BundleLoader
{
	/// <summary>
	/// The EnumMember strings are the JSON spellings. This enum has no converter attribute, so they
	/// apply only when a StringEnumConverter is in the serializer settings. Otherwise values read
	/// as ordinals.
	/// </summary>
	public enum ProjectLinkMode
	{
		[EnumMember(Value = "online")]
		Online,
		[EnumMember(Value = "offline")]
		Offline
	}

	/// <summary>
	/// JSON spellings are camelCase. They apply only under a StringEnumConverter from the settings.
	/// Members have implicit ordinals, so reordering changes any numeric form.
	/// </summary>
	public enum TriggerType
	{
		[EnumMember(Value = "moveToStep")]
		MoveToStep,
		[EnumMember(Value = "visibilityToggle")]
		VisibilityToggle,
		[EnumMember(Value = "calloutToggle")]
		CalloutToggle,
		[EnumMember(Value = "projectLink")]
		ProjectLink,
		[EnumMember(Value = "url")]
		Url
	}

	/// <summary>
	/// Data for a component that, when pressed, does something.
	/// </summary>
	public interface ITriggerData
	{
		/// <summary>
		/// Type of trigger (step target, visibility target etc).
		/// </summary>
		TriggerType Type { get; }

		/// <summary>
		/// Target step to jump to when this trigger is activated, if the trigger type is MoveToStep.
		/// </summary>
		Guid TargetStep { get; }

		/// <summary>
		/// Index of gameobject that this action should toggle visibility of, if the trigger type is VisibilityToggle.
		/// </summary>
		int TargetObject { get; }

		/// <summary>
		/// VisibilityToggle: Should the target object now be enabled or disabled?
		/// </summary>
		Visibility TargetObjectVisibility { get; }

		/// <summary>
		/// VisibilityToggle: If provided, this material is applied to the target gameObject, instead of following it's own props.
		/// </summary>
		int? CustomMaterial { get; }

		/// <summary>
		/// Index of node of the body that this trigger has been applied to.
		/// </summary>
		int NodeIndex { get; }
		
		/// <summary>
		/// Should the operation happen online or offline, if the trigger type is ProjectLink.
		/// </summary>
		ProjectLinkMode ProjectLinkMode { get; set; }
		
		/// <summary>
		/// The ID of the scenario to open, if the trigger type is ProjectLink.
		/// </summary>
		int ScenarioId { get; set; }
		
		/// <summary>
		/// The name of the scenario to open, if the trigger type is ProjectLink.
		/// </summary>
		string ScenarioName { get; set; }

		/// <summary>
		/// URL to open, if the trigger type is URL.
		/// </summary>
		string Url { get; set; }

		/// <summary>
		/// Whether the trigger should also toggle callouts on the node specified by TargetObject.
		/// </summary>
		bool CalloutTrigger { get; set; }
	}
}

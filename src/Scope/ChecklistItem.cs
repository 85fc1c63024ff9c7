/*
 * Holds one checklist answer as a single raw string and reads it back according to ValueType: as
 * text, a boolean, a photo index, a JSON barcode object or a separator-split multi-selection. Each
 * SetValue overload turns its input into that string and skips values equal to the current one. It
 * then hands the completion state from before the write to CheckForCompletion, which stamps the
 * time and user and raises CompletionStatusChanged. ResumeWithValue restores a saved answer
 * without that event and raises ChecklistResumed instead. The fields marked for publishing carry
 * the item's type, description, options and user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Scope;
using Scope.Core;
using Scope.Publishing;
using UnityEngine;

namespace Scope
{
	[Serializable]
	public class ChecklistItem : IChecklistItem
	{

		/// <summary>
		/// These are keys into the JSON object stored for Barcode items; only the content key
		/// decides completion.
		/// </summary>
		public const string BARCODE_CONTENT_KEY = "content";
		public const string BARCODE_FORMAT_KEY = "format";
		public const string BARCODE_METADATA_KEY = "metadata";

		/// <summary>
		/// Goes between selections in the raw string of MultiSelect items, so "A|B" reads back as A
		/// and B.
		/// </summary>
		public char MULTI_SELECT_SEPARATOR = '|';

		[WorkLinkPublish] [SerializeField] public ChecklistItemType valueType;
		[WorkLinkPublish] [SerializeField] string description;
		/// <summary>
		/// Four empty slots by default; YesNoOption fills the first two when they are blank.
		/// </summary>
		[WorkLinkPublish] [SerializeField] private string[] options = {"", "", "", ""};
		[WorkLinkPublish] [SerializeField] string user;

		public bool TogglesEnabled { get; set; } = true;

		public ChecklistAvailability Availability { get; private set; } = new ChecklistAvailability(true);

		public event EventHandler<ChecklistItemCompletionStatusChangeEventArgs> CompletionStatusChanged;
		public event EventHandler ChecklistResumed;

		/// <summary>
		/// Single backing store for every kind of value; null and empty both read as no answer for
		/// the text types.
		/// </summary>
		string rawValue;

		#region IChecklistItem

		public DateTime Timestamp { get; set; }
		public int ID { get; set; }

		public bool HasOptions => ValueType == ChecklistItemType.MultiOption ||
			ValueType == ChecklistItemType.MultiOption3d ||
			ValueType == ChecklistItemType.YesNoOption ||
			ValueType == ChecklistItemType.MultiSelect ||
			ValueType == ChecklistItemType.MultiSelect3d;

		public bool Is3D => ValueType == ChecklistItemType.MultiOption3d || ValueType == ChecklistItemType.MultiSelect3d;

		public string UserName
		{
			get { return user; }
			set { user = value; }
		}

		/// <summary>
		/// Options contains the possible options items
		/// that can be selected as the Value for this ChecklistItem
		/// </summary>
		public string[] Options
		{
			get { return options; }
			set { options = value; }
		}

		/// <summary>
		/// An answer supplied in the course authoring, a user may have supplied their own in the SDK
		/// but for quiz validation the course provider answer is used.
		/// </summary>
		public string PrefilledAnswer { get; set; }

		public string[] AnswerLabels { get; set; }

		public bool[] IsQuizOptionCorrect { get; set; }

		public int?[] AnswerNodeIndices { get; set; }

		public Color HighlightColorFor3D { get; set; }

		public Vector3[] AnswerHighlightOffsets { get; set; }

		public float HighlightSize { get; set; }

		public bool ShowCallouts { get; set; }

		public bool ShowHighlights { get; set; }

		public int Weight { get; set; }

		public bool ShowAnswer { get; set; }

		public bool ShowFeedback { get; set; }

		public ChecklistItemType ValueType
		{
			get { return valueType; }
			set
			{
				// Clearing first drops any answer that belonged to the old type; this write goes
				// straight to the raw value and raises no completion event.
				CurrentValue = "";
				valueType = value;
				SetInitialValues(value);
			}
		}

		public virtual ChecklistItemPriority Priority
		{
			// Base items have a fixed priority and ignore writes, so CompletionIsRequired is false
			// for them; ChecklistItemWithPriority stores a real one.
			get { return ChecklistItemPriority.ForceView; }
			set { }
		}

		public bool CompletionIsRequired => Priority == ChecklistItemPriority.MustRespond;

		public void SetAvailability(ChecklistAvailability availability)
		{
			Availability = availability;
		}

		/// <summary>
		/// CurrentValue is a nicely formatted string of
		/// Value by ValueType
		/// </summary>
		public string CurrentValue
		{
			get
			{
				switch (ValueType)
				{
					case ChecklistItemType.Boolean:
						// An unset or unparsable value reads as "False", so it equals the string
						// from SetValue(false), and such a call stores nothing.
						return BoolValue.ToString();
					case ChecklistItemType.Photo:
						return PhotoIdentifierValue?.ToString() ?? "";
					default:
						return StringValue;
				}
			}
			set => rawValue = value;
		}

		/// <summary>
		/// When the ChecklistItemType is:
		///		ChecklistItemType.String | ChecklistItemType.MultiLine
		/// </summary>
		public string StringValue
		{
			get
			{
				if (rawValue == null)
				{
					return "";
				}
				return rawValue;
			}
		}

		/// <summary>
		/// When the ChecklistItemType is:
		///		ChecklistItemType.Boolean
		/// </summary>
		public bool BoolValue
		{
			get
			{
				bool parsedValue;
				// TryParse ignores case, so "true" and "True" both count; anything else, null
				// included, gives false.
				return bool.TryParse(rawValue, out parsedValue) && parsedValue;
			}
		}

		public PhotoIdentifier PhotoIdentifierValue
		{
			get
			{
				int photoIndex;
				// Only an integer raw value yields a photo; the location comes from the last
				// SetValue(PhotoIdentifier) call.
				if (int.TryParse(rawValue, out photoIndex))
				{
					return new PhotoIdentifier(photoIndex, LocalAssetLocation);
				}

				return null;
			}
		}

		public JObject JSONValue
		{
			get
			{
				try
				{
					// Any parse failure, a null or non-object value included, is caught and gives
					// null.
					return JObject.Parse(rawValue);
				}
				catch
				{
					return null;
				}
			}
		}

		/// <summary>
		/// An application-assigned description of the Checklist Item
		/// </summary>
		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		/// <summary>
		/// isComplete returns true if the CurrentValue is not empty
		/// </summary>
		public bool isComplete
		{
			get
			{
				switch (ValueType)
				{
					case ChecklistItemType.Boolean:
						return BoolValue;
					case ChecklistItemType.Barcode:
						// Complete only when the raw value parses as a JSON object with a content
						// entry; the format and metadata entries do not matter.
						return JSONValue != null && JSONValue[BARCODE_CONTENT_KEY] != null;
					case ChecklistItemType.Photo:
						return PhotoIdentifierValue != null;
					default:
						// Text-like types need at least one non-whitespace character, so "  "
						// counts as incomplete.
						return CurrentValue != null && CurrentValue.Trim() != "";
				}
			}
		}

		/// <summary>
		/// When the ChecklistItemType is:
		///		ChecklistItemType.MultiSelect.
		/// </summary>
		public IEnumerable<string> StringCollectionValue => rawValue.IsNullOrEmpty()
			? Enumerable.Empty<string>()
			: rawValue.Split(MULTI_SELECT_SEPARATOR);

		public string LocalAssetLocation { get; private set; }

		#endregion

		void SetInitialValues(ChecklistItemType itemType)
		{
			// Only blank slots are filled, so authored labels survive a type change; options must
			// hold at least two non-null entries here.
			if (itemType == ChecklistItemType.YesNoOption && options[0].Trim() == "") options[0] = "Yes";
			if (itemType == ChecklistItemType.YesNoOption && options[1].Trim() == "") options[1] = "No";
		}

		public static ChecklistItem Create(bool makePriorityChecklist)
		{
			if (makePriorityChecklist)
			{
				return new ChecklistItemWithPriority();
			}

			return new ChecklistItem();
		}

		#region Actions

		public void SetValue(JObject value)
		{
			var stringValue = value?.ToString();
			// Each overload compares against the formatted CurrentValue, so a write equal to what
			// is already shown is dropped without an event.
			if (CurrentValue != stringValue)
			{
				// The state before the write lets CheckForCompletion tell a transition from a
				// repeat.
				var oldIsComplete = isComplete;
				CurrentValue = stringValue;
				CheckForCompletion(oldIsComplete);
			}
		}

		public void SetValue(string newValue)
		{

			if (CurrentValue != newValue)
			{
				var oldIsComplete = isComplete;
				CurrentValue = newValue;
				CheckForCompletion(oldIsComplete);
			}

		}
		public void SetValue(PhotoIdentifier value)
		{
			var stringValue = value?.ToString();
			if (CurrentValue != stringValue)
			{
				var oldIsComplete = isComplete;
				CurrentValue = stringValue;
				// Kept beside the raw value so PhotoIdentifierValue can rebuild the identifier
				// with its file name; a null value clears it.
				LocalAssetLocation = value?.PhotoFileName;
				CheckForCompletion(oldIsComplete);

			}
		}

		public void SetValue(bool value)
		{
			var stringValue = value.ToString();
			if (CurrentValue != stringValue)
			{
				var oldIsComplete = isComplete;
				CurrentValue = stringValue;
				CheckForCompletion(oldIsComplete);

			}
		}

		public void SetValue(IEnumerable<string> value)
		{
			// Stored as one string joined with MULTI_SELECT_SEPARATOR, which StringCollectionValue
			// splits on when reading.
			var stringValue = value.Join(MULTI_SELECT_SEPARATOR.ToString());

			if (CurrentValue != stringValue)
			{
				var oldIsComplete = isComplete;
				CurrentValue = stringValue;
				CheckForCompletion(oldIsComplete);
			}
		}

		public void SetValueRemote(string value, string userName, UserPermaLink userPermaLink)
		{
			// Unlike SetValue, there is no equality check, so an identical remote value still goes
			// through CheckForCompletion, with the sender's name and link instead of the local
			// user.
			var oldIsComplete = isComplete;
			CurrentValue = value;
			CheckForCompletion(userName, userPermaLink, oldIsComplete);
		}

		public void ResumeWithValue(string value, string userName, DateTime timestamp)
		{
			// Restores saved state as it was: the stored user and time are kept and no
			// CompletionStatusChanged event is raised.
			CurrentValue = value;
			UserName = userName;
			Timestamp = timestamp;
			ChecklistResumed?.Invoke(this, EventArgs.Empty);
		}

		public void ClearValue()
		{
			var oldIsComplete = isComplete;
			// Raises the event only if the item was complete before, since a null value is never
			// complete for any type.
			CurrentValue = null;
			CheckForCompletion(oldIsComplete);
		}

		void CheckForCompletion(bool previousCompletionState)
		{
			// Uses the signed-in SDK user when there is one; without an SDK both the name and the
			// link are null.
			CheckForCompletion(ScopeSDK.sdk?.User?.Name, ScopeSDK.sdk?.User?.PermaLink, previousCompletionState);
		}
		void CheckForCompletion(string userName, UserPermaLink userPermaLink, bool previousCompletionState)
		{
			// Fires on every write that leaves the item complete, and on the write that makes it
			// incomplete; e.g. text "a" then "b" raises two events, "b" then "" raises one, and ""
			// to "  " raises none.
			if (isComplete || isComplete != previousCompletionState)
			{
				Timestamp = DateTime.Now;
				UserName = userName;
				var eventArgs = new ChecklistItemCompletionStatusChangeEventArgs(this, userPermaLink,
					ScopeSDK.sdk?.scopeFlow?.CurrentStep?.ID ?? default);
				CompletionStatusChanged?.Invoke(this, eventArgs);
			}
		}

		#endregion


		/// <summary>
		/// Determines whether this instance is selected at the specified answerIndex.
		/// </summary>
		/// <param name="answerIndex">Answer index.</param>
		public bool IsOptionSelected(int answerIndex)
		{
			var ismulti = ValueType == ChecklistItemType.MultiOption3d ||
				ValueType == ChecklistItemType.MultiOption;
			var ismultiselect = ValueType == ChecklistItemType.MultiSelect3d || ValueType == ChecklistItemType.MultiSelect;
			// MultiOption matches the single stored value and MultiSelect checks membership in the
			// split list; every other type, YesNoOption included, gives false. answerIndex must be
			// within Options.
			return (ismulti && StringValue == Options[answerIndex]) || (ismultiselect && StringCollectionValue.Contains(Options[answerIndex]));
		}

		public string GetVoiceCommandForOption(int index)
		{
			// Missing labels or an index past them give an empty command; e.g. labels A and B with
			// index 1 give "Answer B".
			if (AnswerLabels == null || index >= AnswerLabels.Length) return "";
			var letter = AnswerLabels[index];
			return letter.IsNullOrEmpty() ? "" : $"Answer {letter}";
		}
	}
}

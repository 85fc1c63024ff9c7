/*
 * Contract for one checklist entry: its value kind, priority, availability and current value,
 * typed readers for that value, quiz and 3D answer display settings, and completion and resume
 * events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Scope.Core;

namespace Scope
{
	public interface IChecklistItem
	{
		bool HasOptions { get; }
		bool Is3D { get; }
		ChecklistItemType ValueType { get; }
		ChecklistItemPriority Priority { get; }
		string CurrentValue { get; set; }
		string Description { get; }
		string UserName { get; }
		bool isComplete { get; }
		DateTime Timestamp { get; }
		event EventHandler<ChecklistItemCompletionStatusChangeEventArgs> CompletionStatusChanged;
		event EventHandler ChecklistResumed;
		int ID { get; set; }
		ChecklistAvailability Availability { get; }
		/// <summary>
		/// One SetValue overload per value shape; the typed getters further down read the value
		/// back in the matching shapes.
		/// </summary>
		void SetValue(JObject value);
		void SetValue(string value);
		void SetValue(PhotoIdentifier value);
		void SetValue(bool value);
		void SetValue(IEnumerable<string> value);
		/// <summary>
		/// The remote variant also takes the user's name and permalink, which the local SetValue
		/// overloads do not.
		/// </summary>
		void SetValueRemote(string value, string userName, UserPermaLink userPermaLink);
		void ClearValue();
		void SetAvailability(ChecklistAvailability availability);

		string StringValue { get; }
		IEnumerable<string> StringCollectionValue { get; }
		string LocalAssetLocation { get; }
		bool BoolValue { get; }
		JObject JSONValue { get; }
		PhotoIdentifier PhotoIdentifierValue { get; }

        string[] Options { get; }
		bool[] IsQuizOptionCorrect { get; }
		string PrefilledAnswer { get; }
        string[] AnswerLabels { get; }
        /// <summary>
        /// Nullable entries let an answer have no node index.
        /// </summary>
        int?[] AnswerNodeIndices { get; }
        Vector3[] AnswerHighlightOffsets { get; }
        float HighlightSize { get; }
        Color HighlightColorFor3D { get; }
        bool ShowCallouts { get; }
        bool ShowHighlights { get; }
        int Weight { get; }
        bool ShowAnswer { get; set; }
        bool ShowFeedback { get; set; }
        bool TogglesEnabled { get; set; }

        /// <summary>
        /// Takes an explicit timestamp, matching the Timestamp property, where SetValue takes none.
        /// </summary>
        void ResumeWithValue(string value, string username, DateTime timestamp);

	    bool IsOptionSelected(int index);

	    string GetVoiceCommandForOption(int index);
    }
}

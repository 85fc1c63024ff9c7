using UnityEngine;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Single create 2 checklist item data
    /// </summary>
    public interface ICreate2ChecklistItem
    {
        /// <summary>
        /// Whether or not the question must be responed to be complete.
        /// Only required if Type == Question
        /// Currently only exists for some categories of question
        /// </summary>
        bool? MustRespond { get; }

        /// <summary>
        /// Type of checklist item
        /// </summary>
        Create2ChecklistItemType Type { get; }

        /// <summary>
        /// Weight of this question compared to others
        /// Only required if Type == Question
        /// Currently only exists for some categories of question
        /// </summary>
        int Weight { get; }

        /// <summary>
        /// Number of attempts to answer the question
        /// Only required if Type == Question
        /// Currently only exists for some categories of question
        /// </summary>
        int Attempts { get; }

        /// <summary>
        /// Unlimited attempts exist
        /// Only required if Type == Question
        /// Currently only exists for some categories of question
        /// </summary>
        bool UnlimitedAttempts { get; }

        /// <summary>
        /// Item text
        /// </summary>
        string Description { get; }
        
        /// <summary>
        /// Can be set for objectives or hint/error checklist items
        /// </summary>
        Create2ChecklistItemPriority? Priority { get; }

        /// <summary>
        /// List of potential options that may correspond to the answer
        /// Necessary if the question is a type that uses options (i.e. multiple choice or hint/error with user response)
        /// </summary>
        ICreate2ChecklistOption[] Options { get; }

        /// <summary>
        /// Enable callout highlights if available
        /// </summary>
        bool ShowCallouts { get; }

        /// <summary>
        /// Enable 3D highlights if avaialble
        /// </summary>
        bool ShowHighlights { get; }

        /// <summary>
        /// 3D highlight override color for all options within a single question if available
        /// </summary>
        Color HighlightColor { get; }

        /// <summary>
        /// 3D highlight size override for all options within a single question if available
        /// </summary>
        float HighlightSize { get; }

        /// <summary>
        /// Default filled in answer to show when results viewer can be seen
        /// Only required if Type == Question
        /// Currently only exists for some categories of question
        /// This is pre-evaluated as a single string in the Create 2 editor, and thus when checked, just needs to be compared against a single option
        /// </summary>
        string PrefilledAnswer { get; }
    }
}

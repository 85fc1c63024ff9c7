using System.Collections.Generic;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Create 2 checklist settings representing checklist data
    /// Note that quiz settings include per project checklist settings that doesn't exist yet
    /// </summary>
    public interface ICreate2ChecklistData
    {
        /// <summary>
        /// Type of checklist
        /// </summary>
        Create2ChecklistType Type { get; }

        /// <summary>
        /// Checklist behaviour setting
        /// </summary>
        Create2ChecklistItemPriority? Behaviour { get; }

        /// <summary>
        /// Can reveal answers
        /// </summary>
        bool RevealAnswers { get; }

        /// <summary>
        /// Marks the checklist as a knowledge check rather than a graded quiz item.
        /// </summary>
        bool KnowledgeCheck { get; }

        /// <summary>
        /// If in a quiz, the step that the quiz appears on
        /// Will be tied to a custom component on a parent container or button component
        /// </summary>
        System.Guid Step { get; }

        /// <summary>
        /// All the items in the checklist
        /// </summary>
        IEnumerable<ICreate2ChecklistItem> Items { get; }
    }
}

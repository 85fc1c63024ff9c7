using System.Collections.Generic;
using Scope.Core;
namespace Scope
{
    /// <summary>
    /// Extends IStepProvider with sequence-level search, peeking and bulk listing.
    /// </summary>
    public interface IScopeFlow: IStepProvider
    {
        IReadOnlyList<ISequence> Sequences { get; }
        bool ContainsQuizCheckList { get; } 
        /// <summary>
        /// Search through all steps in the flow and search for the first step with provided ID. Will return that step and set the flow to follow that first step if found.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="navigationSource">Sets the cause of the start of this sequence. Examples include - ChecklistItem, Quiz</param>
        /// <param name="userPermaLink"><see cref="UserPermaLink"/> specifying that the current step that was advanced from is complted</param>
        /// <returns>True if step by id was found, false otherwise</returns>
        bool SetSequenceStepById(int id, NavigationSource navigationSource, UserPermaLink userPermaLink);

        /// <summary>
        /// Find a step with the matched ID in the currently available sequences.
        /// </summary>
        /// <param name="id">the key</param>
        /// <returns>null if it could not be found</returns>
        Step FindSequenceStepById(int id);

       	/// <summary>
        /// Peek the next step without advancing to it
        /// </summary>
        /// <param name="step">the current step</param>
        /// <returns>The next step</returns>
        Step PeekNext(IStep step);

        IEnumerable<IStep> GetAllSteps();

        IEnumerable<IChecklistItem> GetAllChecklistItems();

        IEnumerable<IChecklist> GetAllChecklists();

        void ClearAssetCaches();
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Call order is BuildQuizSettings, then Build for each checklist, then
    /// TryBuildQuizResultStepReference after each step is built until it returns true.
    /// </summary>
    public interface ICreate2ChecklistBuilder
    {
        /// <summary>
        /// Builds the checklist from the data provided
        /// </summary>
        /// <param name="checklistData">checklist data to build</param>
        void Build(ICreate2ChecklistData checklistData);

        /// <summary>
        /// Builds the project wide quiz settingsw
        /// Can no-op until an unimplemented feature is enabled, as project wide settings are not yet fully-specified
        /// </summary>
        /// <param name="settingsData">settings data to build with</param>
        void BuildQuizSettings(ICreate2QuizSettings settingsData);

        /// <summary>
        /// The quiz results viewer is only available if a quiz exists that stores results
        /// Those results live on an individual step
        /// Therefore, the quiz results viewer can only get reference to a step's checklist after that step is built
        /// After that, can set a reference if stepUIData contains a step that has already been built
        /// If the reference is not yet set, return false and it will try again next step
        /// When the last step is built, there will no longer be steps to attempt again, so will assume the data wasn't there in the first place
        /// </summary>
        /// <param name="stepUIData">all step UI data</param>
        /// <returns>true when complete (data found or we know data was never got and don't need to keep trying)</returns>
        bool TryBuildQuizResultStepReference(Dictionary<Guid, IStepUIData> stepUIData);
    }
}

using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Deserializes the Create 2 checklist or quiz data
    /// </summary>
    public interface ICreate2ChecklistDataDeserializer
    {
        /// <summary>
        /// Deserializes the quiz settings
        /// Will return null if data is missing
        /// May return empty object if quiz data exists (on project publish) but quiz setting data does not
        /// </summary>
        /// <param name="quizSettingsExtra">quiz setting json data</param>
        /// <returns>deserialized quiz settings or null</returns>
        ICreate2QuizSettings DeserializeQuizSettings(JToken quizSettingsExtra);

        /// <summary>
        /// Deserialize checklist data
        /// </summary>
        /// <param name="checklistDataExtra">checklist json data</param>
        /// <param name="quizSettings">quiz settings that were maybe deserialized</param>
        /// <param name="dataVersion">data version</param>
        IEnumerable<ICreate2ChecklistData> Deserialize(JToken checklistDataExtra, ICreate2QuizSettings quizSettings, int dataVersion);
    }
}

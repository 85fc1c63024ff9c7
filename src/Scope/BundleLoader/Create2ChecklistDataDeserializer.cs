/*
 * Converts the checklist and quiz-settings JSON blocks into typed objects and keeps going past bad
 * input. Quiz settings fall back to defaults when they are absent or unreadable. Checklists are
 * read one step property at a time: data older than DATA_FORMAT_CHANGE_VERSION uses the bare
 * item-array layout, newer data a full checklist object, and in the newer layout the quiz settings
 * decide RevealAnswers.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class Create2ChecklistDataDeserializer : ICreate2ChecklistDataDeserializer
    {
        public const int DATA_FORMAT_CHANGE_VERSION = 7;

        public ICreate2QuizSettings DeserializeQuizSettings(JToken quizSettingsExtra)
        {
            if (quizSettingsExtra == null)
            {
                return Create2QuizSettings.DefaultSettings;
            }

            try
            {
                return quizSettingsExtra.ToObject<Create2QuizSettings>();
            }
            catch (Exception ex)
            {
                Debug.LogError("Error deserializing quiz settings");
                Debug.LogException(ex);
                return Create2QuizSettings.DefaultSettings;
            }
        }

        public IEnumerable<ICreate2ChecklistData> Deserialize(JToken checklistDataExtra, ICreate2QuizSettings quizSettings, int dataVersion)
        {
            var checklists = new List<Create2ChecklistData>();

            if (checklistDataExtra != null)
            {
                // Each property name must parse as the step GUID; a bad name or value is logged,
                // and only that step is skipped.
                foreach (JProperty step in checklistDataExtra)
                {
                    try
                    {
                        if (dataVersion < DATA_FORMAT_CHANGE_VERSION)
                        {
                            // Older data carries items only, so type, behaviour and the reveal
                            // flag keep their defaults.
                            Create2ChecklistData checklistData = new Create2ChecklistData
                            {
                                Step = new Guid(step.Name),
                                Items = step.Value.ToObject<Create2ChecklistItem[]>(),
                            };

                            checklists.Add(checklistData);
                        }
                        else
                        {
                            Create2ChecklistData checklistData = step.Value.ToObject<Create2ChecklistData>();
                            checklistData.Step = new Guid(step.Name);
                            // Answers are revealed only for quizzes. Always reveals them all,
                            // Ungraded only knowledge checks and Graded only scored quizzes; for
                            // example, a quiz whose first item weighs 0 is revealed under
                            // Ungraded.
                            checklistData.RevealAnswers = checklistData.Type == Create2ChecklistType.Quiz 
                                && (quizSettings.RevealAnswers == Create2RevealAnswersSetting.Always 
                                    || (quizSettings.RevealAnswers == Create2RevealAnswersSetting.Ungraded && checklistData.KnowledgeCheck)
                                    || (quizSettings.RevealAnswers == Create2RevealAnswersSetting.Graded && !checklistData.KnowledgeCheck));

                            checklists.Add(checklistData);
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError($"Error deserializing checklist data for step {step?.Name}");
                        Debug.LogException(ex);
                    }
                }
            }

            return checklists;
        }
    }
}

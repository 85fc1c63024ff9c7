/*
 * Turns deserialized checklist data into checklist items on flow steps that are already
 * registered. Build finds the step, filters each item's options in SanitizeOptions and resolves
 * its priority in GetPriorityForItem. It then adds the item, copies checklist settings onto the
 * step, enters quiz checklists into the shared grading lookup and registers the meshes under each
 * option's 3D node. BuildQuizSettings and TryBuildQuizResultStepReference give that same grading
 * object its passing score and its results step.
 */
using GLTF.Schema;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class Create2ChecklistBuilder : ICreate2ChecklistBuilder
    {
        public const string QUIZ_RESULTS_TEMPLATE_NAME = "Quiz Results";

        private readonly IStepLookup stepLookup;
        private readonly IQuizGrading quizGrading;
        private readonly IQuizMeshRegistry quizMeshRegistry;
        private readonly IGLTFSceneImportContext gltfSceneImportContext;

        public Create2ChecklistBuilder(IStepLookup stepLookup, IQuizGrading quizGrading, IQuizMeshRegistry quizMeshRegistry, IGLTFSceneImportContext gltfSceneImportContext)
        {
            this.stepLookup = stepLookup ?? throw new ArgumentNullException(nameof(stepLookup));
            this.quizGrading = quizGrading ?? throw new ArgumentNullException(nameof(quizGrading));
            this.quizMeshRegistry = quizMeshRegistry ?? throw new ArgumentNullException(nameof(quizMeshRegistry));
            this.gltfSceneImportContext = gltfSceneImportContext ?? throw new ArgumentNullException(nameof(gltfSceneImportContext));
        }

        public void BuildQuizSettings(ICreate2QuizSettings settingsData)
        {
            quizGrading.PassingScore = settingsData.PassingScore;
        }

        public void Build(ICreate2ChecklistData checklistData)
        {
            // If the lookup does not know the step GUID, the whole build stops with
            // StepReferenceException before any item is added.
            if (!stepLookup.TryGetScopeFlowStep(checklistData.Step, out IStep step))
            {
                throw new StepReferenceException($"No step found for {checklistData.Step}");
            }

            // IDs start at 0 on every Build call and follow item order, so three items get 0, 1
            // and 2.
            int itemId = 0;

            foreach (ICreate2ChecklistItem item in checklistData.Items)
            {
                SanitizeOptions(
                    item, 
                    checklistData, 
                    out List<string> options, 
                    out List<bool> isOptionCorrect, 
                    out List<int?> optionNodes, 
                    out List<string> answerLabels,
                    out List<Vector3> offsets);

                // The enum casts go by numeric value, so ChecklistItemType and
                // ChecklistItemPriority must keep the same numbers as their Create2 counterparts.
                // The per-option arrays all come from the same filtered lists, so they share one
                // length and one index.
                var checklistItem = new ChecklistItemWithPriority
                {
                    ValueType = (ChecklistItemType)item.Type,
                    Description = item.Description,
                    Weight = item.Weight,
                    Options = options.ToArray(),
                    IsQuizOptionCorrect = isOptionCorrect.ToArray(),
                    ID = itemId++,
                    Priority = (ChecklistItemPriority)GetPriorityForItem(checklistData, item),
                    AnswerNodeIndices = optionNodes.ToArray(),
                    AnswerLabels = answerLabels.ToArray(),
                    ShowCallouts = item.ShowCallouts,
                    ShowHighlights = item.ShowHighlights,
                    HighlightColorFor3D = item.HighlightColor,
                    AnswerHighlightOffsets = offsets.ToArray(),
                    HighlightSize = item.HighlightSize,
                    PrefilledAnswer = item.PrefilledAnswer
                };

                step.AddChecklistItem(checklistItem);
                // These checklist-wide values are written again for every item, so when items
                // differ, the step keeps the attempts and unlimited flag of the last item.
                step.Checklist.Type = (ChecklistType)checklistData.Type;
                step.Checklist.RevealAnswers = checklistData.RevealAnswers;
                step.Checklist.KnowledgeCheck = checklistData.KnowledgeCheck;
                step.Checklist.AttemptsRemaining = item.Attempts;
                step.Checklist.TotalAttempts = item.Attempts;
                step.Checklist.UnlimitedAttempts = item.UnlimitedAttempts;
                // AutoOpen is true only when the checklist-level behaviour is present and equals
                // AutoOpen; an item-level priority of AutoOpen does not set it.
                step.Checklist.AutoOpen = checklistData.Behaviour.HasValue && checklistData.Behaviour.Value == Create2ChecklistItemPriority.AutoOpen;

                // Add overwrites an existing key, so a quiz checklist with more than one item, or a
                // step built twice, keeps a single entry for the step.
                if (step.Checklist.Type == ChecklistType.Quiz)
                {
                    quizGrading.QuestionLookup.Add(step.ID, step.Checklist);
                }

                // Each non-null node index from the kept options must be valid for root.Nodes, and
                // the meshes of that node and all its descendants are registered. Options without
                // a 3D node add nothing.
                GLTFRoot root = gltfSceneImportContext.GetRoot();
                foreach (int? nodeIndex in optionNodes)
                {
                    if (nodeIndex.HasValue)
                    {
                        var index = nodeIndex.Value;
                        Node answerNode = root.Nodes[index];
                        quizMeshRegistry.RegisterMeshes(answerNode.GetAllMeshIndicesInNodeHierarchy());
                    }
                }

            }
        }

        /// <summary>
        /// Copies an item's options into parallel lists, keeping only the first option for each
        /// description and logging an error for every later duplicate. The lists only ever grow
        /// together, so index k in each of them refers to the same kept option.
        /// </summary>
        private void SanitizeOptions(
            ICreate2ChecklistItem item, 
            ICreate2ChecklistData checklistData, 
            out List<string> options, 
            out List<bool> isOptionCorrect, 
            out List<int?> optionNodes,
            out List<string> answerLabels,
            out List<Vector3> offsets)
        {
            int optionCount = item.Options.Length;
            options = new List<string>(optionCount);
            answerLabels = new List<string>(optionCount);
            isOptionCorrect = new List<bool>(optionCount);
            optionNodes = new List<int?>(optionCount);
            offsets = new List<Vector3>(optionCount);

            int filteredOutBy = 0;
            HashSet<string> uniqueOptions = new HashSet<string>();
            for (int i = 0; i < optionCount; i++)
            {
                ICreate2ChecklistOption option = item.Options[i];
                if (uniqueOptions.Add(option.Description))
                {
                    options.Add(option.Description);
                    isOptionCorrect.Add(option.Correct);
                    // Subtracting the duplicates dropped so far keeps the labels contiguous. For
                    // descriptions X, Y, X, Z the kept options get A, B and C, because Z sits at
                    // index 3 and 3 minus 1 gives C.
                    answerLabels.Add(CalculateAnswerLabel(i - filteredOutBy, checklistData.Type == Create2ChecklistType.Quiz));
                    optionNodes.Add(option.NodeFor3DItem);
                    offsets.Add(option.HighlightOffset.ToUnityVector3ConvertHandedness());
                }
                else
                {
                    filteredOutBy++;
                    Debug.LogError($"Filtered out duplicate checklist item option : {option.Description}");
                }
            }

        }
        
        /// <summary>
        /// Builds a letter label for a quiz option and an empty string for any other checklist. The
        /// letter cycles from A to Z and a number suffix counts the completed cycles: 0 gives A, 25
        /// gives Z, 27 gives B1 and 52 gives A2.
        /// </summary>
        private string CalculateAnswerLabel(int i, bool isQuiz)
        {
            if (!isQuiz)
            {
                return "";
            }
            char c = (char)('A' + i % 26);
            int outerIndex = i / 26;
            string outerText = outerIndex > 0 ? outerIndex.ToString() : "";
            return $"{c}{outerText}";
        }

        /// <summary>
        /// Resolves priority in a fixed order: a MustRespond of true wins outright, then a
        /// checklist-level behaviour, then an item-level priority. If none of these is set, it logs
        /// an error and returns Passive; a MustRespond of false counts the same as absent.
        /// </summary>
        private Create2ChecklistItemPriority GetPriorityForItem(ICreate2ChecklistData checklist, ICreate2ChecklistItem item)
        {
            if (item.MustRespond.HasValue)
            {
                if (item.MustRespond.Value)
                {
                    return Create2ChecklistItemPriority.MustRespond;
                }
            }

            // If behaviour is at the checklist level, quiz settings are guaranteed to be set at the same level
            if (checklist.Behaviour.HasValue)
            {
                return checklist.Behaviour.Value;
            }

            // If quiz settings are set at the item level, behaviour is guaranteed to be set at the item level
            if (item.Priority.HasValue)
            {
                return item.Priority.Value;
            }

            Debug.LogError($"Failed to get checklist item priority. Failing over to Passive");
            return Create2ChecklistItemPriority.Passive;
        }

        /// <summary>
        /// Returns true only after registering a results-template step that the lookup knows;
        /// otherwise nothing is registered.
        /// </summary>
        public bool TryBuildQuizResultStepReference(Dictionary<Guid, IStepUIData> stepUIData)
        {
            Guid resultsStepId = FindQuizResultsStep(stepUIData);
            if(stepLookup.TryGetScopeFlowStep(resultsStepId, out IStep step))
            {
                quizGrading.RegisterResultsStep(step);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the key of the first entry, in dictionary enumeration order, whose template name
        /// matches exactly, or Guid.Empty when none does.
        /// </summary>
        private Guid FindQuizResultsStep(Dictionary<Guid, IStepUIData> stepUIData)
        {
            foreach (KeyValuePair<Guid, IStepUIData> data in stepUIData)
            {
                Guid id = data.Key;
                IStepUIData uiData = data.Value;
                if(uiData.ActiveTemplateName == QUIZ_RESULTS_TEMPLATE_NAME)
                {
                    return id;
                }
            }

            return Guid.Empty;
        }
    }
}

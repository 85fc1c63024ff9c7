/*
 * Moves between steps of a registered scope flow and keeps a back-history stack of step IDs.
 * GotoStep, Next and NextByLinkName push the current step before moving, while Previous pops the
 * top and moves there without pushing. Write and Read save and restore the stack followed by the
 * current step ID. RegisterScopeFlow must be called before any navigation or peek method, since
 * they all read the registered flow.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Scope
{
    public class WorkLinkStepNavigationManagement : IStepNavigation
    {
        public const int INVALID_STEP_ID = -1;

        private readonly IStepStackBuilder stepStackBuilder;
        private readonly IStepStackReadWriter stackReadWriter;

        private IScopeFlow scopeFlow;
        private IStepStack stepStack;

        /// <summary>
        /// False both while no step is queued and before any flow is registered.
        /// </summary>
        public bool IsNavigating => scopeFlow?.QueuedStep != null;

        public WorkLinkStepNavigationManagement(IStepStackBuilder stepStackBuilder, IStepStackReadWriter stackReadWriter)
        {
            this.stepStackBuilder = stepStackBuilder ?? throw new ArgumentNullException(nameof(stepStackBuilder));
            this.stackReadWriter = stackReadWriter ?? throw new ArgumentNullException(nameof(stackReadWriter));

            stepStack = stepStackBuilder.Build();
        }

        public void RegisterScopeFlow(IScopeFlow scopeFlow)
        {
            this.scopeFlow = scopeFlow ?? throw new ArgumentNullException(nameof(scopeFlow));
        }

        public void GotoStep(int step, NavigationSource navigationSource, Scope.Core.UserPermaLink userPermaLink, bool noHistory = false)
        {
            // History is recorded only when noHistory is false and the target exists in the flow;
            // the move below happens in every case.
            if (noHistory == false && scopeFlow.FindSequenceStepById(step) != null)
            {
				int currentStep = scopeFlow.CurrentStep.ID;
				// A push is skipped when the top already equals the current step; for example,
				// stack top 4 with current step 4 pushes nothing, so repeated jumps from one step
				// leave a single entry.
				if (stepStack.Count == 0 || (stepStack.Peek() != currentStep))
				{
					stepStack.PushStep(currentStep);
					// A non-blank HistoryPushStepID property adds a second entry above the current
					// step, so Previous goes there first; for example, current step 7 with "3"
					// pushes 7 and then 3.
					string historyPushIndex = ScopeSDK.sdk?.GetProperty("HistoryPushStepID") ?? string.Empty;
					if (historyPushIndex.Trim() != String.Empty)
					{
						stepStack.PushStep(Convert.ToInt32(historyPushIndex));
					}
				}
				else
				{
					Debug.Log("[WorkLinkStepNavigationManagement] - GotoStep - Tried pushing a duplicate consecutive step to stack - not pushing");
				}
			}

            scopeFlow.SetSequenceStepById(step, navigationSource, userPermaLink);
        }

        public bool Next(NavigationSource navigationSource, Scope.Core.UserPermaLink userPermaLink)
        {
            if (!PeekNext(out var nextStepId))
                return false;
            
            GotoStep(nextStepId, navigationSource, userPermaLink);
            return true;
        }

        public bool NextByLinkName(string linkName, NavigationSource navigationSource, Scope.Core.UserPermaLink userPermaLink)
        {
            if (!PeekNext(linkName, out var nextStepId))
                return false;
            
            GotoStep(nextStepId, navigationSource, userPermaLink);
            return true;
        }

        public bool Previous(NavigationSource navigationSource, Scope.Core.UserPermaLink userPermaLink)
        {
            // The top is popped before moving, so the entry is used up even if SetSequenceStepById
            // returns false, and going back never adds to the stack.
            if (!stepStack.TryPopStep(out var lastStepId))
                return false;

            return scopeFlow.SetSequenceStepById(lastStepId, navigationSource, userPermaLink);
        }

        public void Write(BinaryWriter writer)
        {
            stackReadWriter.Write(writer, stepStack);
            // The current step ID comes after the stack, which is the order Read consumes them in.
            writer.Write(scopeFlow.CurrentStep.ID);
        }

        public void Read(BinaryReader reader, NavigationSource navigationSource, Scope.Core.UserPermaLink userPermaLink)
        {
            // A fresh stack replaces the existing history rather than adding to it.
            stepStack = stepStackBuilder.Build();
            stackReadWriter.Read(reader, stepStack);

            var targetId = reader.ReadInt32();
            scopeFlow.SetSequenceStepById(targetId, navigationSource, userPermaLink);
        }

        /// <summary>
        /// IDs are pushed in array order, so the last element ends up on top; for example, [2, 5,
        /// 9] makes 9 the first step Previous returns.
        /// </summary>
        public void ResumeWithStepStack(int[] resumeStepStack)
        {
            stepStack = stepStackBuilder.Build();
            foreach (var s in resumeStepStack)
                stepStack.PushStep(s);
        }

        public bool PeekNext(out int nextStepId)
        {
            return PeekNext(scopeFlow.CurrentStep.ID, out nextStepId);
        }

        public bool PeekNext(int stepID, out int nextStepId)
        {
            var currentStep = scopeFlow.FindSequenceStepById(stepID);
            nextStepId = PeekNext(currentStep);

            return nextStepId != INVALID_STEP_ID;
        }

        private int PeekNext(IStep step)
        {
            if (step == null) return INVALID_STEP_ID;

            // A NextEnabled value of "false", in any case and with surrounding spaces, blocks
            // forward movement; a missing key leaves nextEnabled null, and the flow's own next
            // step is used.
            step.Properties.TryGetValue("NextEnabled", out var nextEnabled);
            if (nextEnabled != null && nextEnabled.Trim().ToLower() == "false") return INVALID_STEP_ID;

            var nextStep = scopeFlow.PeekNext(step);

            return nextStep == null ? INVALID_STEP_ID : nextStep.ID;
        }

        public bool PeekPrevious(out int previousStepId)
        {
            if (stepStack.Count == 0)
            {
                previousStepId = INVALID_STEP_ID;
                return false;
            }

            previousStepId = stepStack.Peek();
            return previousStepId != INVALID_STEP_ID;
        }

        public bool PeekPrevious(int stepID, out int previousStepId)
        {
            previousStepId = INVALID_STEP_ID;
            if (stepStack.Count == 0) return false;

            var foundStep = false;
            // Walks the stack from top to bottom and returns the entry just below the first match;
            // with 9, 5, 2 from the top, stepID 5 gives 2, while 2 or an unlisted ID gives false.
            foreach (var peek in stepStack.PeekStack())
            {
                if (foundStep)
                {
                    previousStepId = peek;
                    return true;
                }

                foundStep = peek == stepID;
            }

            return false;
        }

        public bool PeekNext(string linkName, out int nextStepId)
        {
            nextStepId = INVALID_STEP_ID;
            // The link name is resolved against the current sequence, and the result is the first
            // step of the sequence it names; a missing sequence and an empty one both log an error
            // and return false.
            var sequence = scopeFlow.CurrentSequence.Next(linkName);

            if (sequence == null)
            {
                Debug.LogError($"Can't find sequence defined by command '{linkName}'");
                return false;
            }

            var firstStep = sequence.SequenceSteps.Count > 0 ? sequence.SequenceSteps.First() : null;

            if (firstStep == null)
            {
                Debug.LogError($"Can't find any steps in sequence defined by command '{linkName}'");
                return false;
            }

            nextStepId = firstStep.ID;
            return true;
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scope
{
    /// <summary>
    /// History of visited step IDs, with the most recent on top. Each push and pop is logged
    /// through stepIdToName.
    /// </summary>
    public class StepStack : IStepStack
    {
        private readonly StepIdToName stepIdToName;
        public int Count { get { return stack.Count; } }
        private readonly Stack<int> stack = new Stack<int>();
        private const string PoppingCommand = "Popping";
        private const string PushingCommand = "Pushing";

        public StepStack(StepIdToName stepIdToName)
        {
            this.stepIdToName = stepIdToName;
        }

        /// <summary>
        /// Tries to pop a step from the stack.
        /// If the stack is not empty, the step is retrieved and the return is true.
        /// If the stack is empty, -1 is returned and false.
        /// </summary>
        /// <param name="step">The step popped off the stack.</param>
        /// <returns>True if a step was popped off the stack, false if the stack is empty.</returns>
        public bool TryPopStep(out int step)
        {
            var hasStepOnStack = stack.Count > 0;
            // -1 is only a placeholder when the stack is empty; callers should rely on the return
            // value.
            step = hasStepOnStack ? stack.Pop() : -1;

            if (hasStepOnStack)
                Log(PoppingCommand, step);

            return hasStepOnStack;
        }

        /// <summary>
        /// Push a step onto the stack.
        /// </summary>
        /// <param name="step">The step to be pushed to the stack.</param>
        public void PushStep(int step)
        {
            Log(PushingCommand, step);
            stack.Push(step);
        }

        /// <summary>
        /// Removes the next step on top of the stack.
        /// </summary>
        public void TryRemoveTop()
        {
            TryPopStep(out _);
        }

        /// <summary>
        /// Returns an enumeration of copy of step IDs of the step stack.
        /// </summary>
        public IEnumerable<int> PeekStack()
        {
            // Returns the live stack, not a copy. It enumerates from top to bottom, and changing
            // the stack while enumerating it throws.
            return stack;
        }

        /// <summary>
        /// Returns the next step ID on the stack without removing it.
        /// </summary>
        public int Peek()
        {
            // Throws InvalidOperationException when the stack is empty; check Count first.
            return stack.Peek();
        }

        private void Log(string command, int stepID)
        {
            // stepIdToName is called on every push and pop, so it must handle any ID, including
            // IDs restored from saved data.
            Debug.Log($"[Step Stack] Command: {command}, Step Name: {stepIdToName(stepID)}, Step ID: {stepID}");
        }

        /// <summary>
        /// Clears all step history in the stack.
        /// </summary>
        public void Clear()
        {
            stack.Clear();
        }
    }
}

/*
 * Event arguments that hand the AlignmentStepData of an alignment to handlers.
 */
using System;

namespace Scope.Core
{
    public class AlignedEventArgs : EventArgs
    {
        public readonly AlignmentStepData alignmentData;

        public AlignedEventArgs(AlignmentStepData alignmentData)
        {
            this.alignmentData = alignmentData;
        }
    }
}

/*
 * Event arguments that tell handlers whether an alignment step was activated by navigation or by
 * realignment; the kind is fixed at construction.
 */
using System;

namespace Scope.Core
{
    public class AlignmentStepActivatedEventArgs : EventArgs
    {
        public ActivationType Type { get; private set; }

        public AlignmentStepActivatedEventArgs(ActivationType type)
        {
            Type = type;
        }

        public enum ActivationType
        {
            Navigation,
            Realignment
        }
    }
}

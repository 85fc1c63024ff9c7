/*
 * Immutable result stating whether a checklist can be used, with a reason; the one-argument
 * constructor leaves the reason as an empty string.
 */
using System;

namespace Scope
{
    public class ChecklistAvailability
    {
        public bool IsAvailable { get; private set; }
        public string Reason { get; private set; }

        public ChecklistAvailability(bool isAvailable) : this(isAvailable, String.Empty) { }

        public ChecklistAvailability(bool isAvailable, string reason)
        {
            IsAvailable = isAvailable;
            Reason = reason;
        }
    }
}

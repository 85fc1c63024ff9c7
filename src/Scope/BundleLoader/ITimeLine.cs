/*
 * A timeline: its id, an optional step id, loop time and its animation fragments.
 */
using System;
using System.Collections.Generic;

namespace Scope.BundleLoader
{
    public interface ITimeLine
    {
        Guid Id { get; }
        Guid? StepId { get; }
        float LoopTime { get; }
        IEnumerable<ITimeLineFragment> Fragments { get; }
    }
}

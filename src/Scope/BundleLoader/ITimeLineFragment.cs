/*
 * A timed span of a timeline: start and end times, affected node ids, easing, reversal and loop
 * count.
 */
using System.Collections.Generic;

namespace Scope.BundleLoader
{
    public interface ITimeLineFragment
    {
        float StartTime { get; }
        float EndTime { get; }
        IEnumerable<int> NodeIds { get; }
        TimeLineEasingType Easing { get; }
        bool Reversed { get; }
        int LoopCount { get; }
    }

}

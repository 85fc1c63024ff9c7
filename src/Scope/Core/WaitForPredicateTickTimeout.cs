/*
 * Waits until a condition becomes true, checking it immediately and then on every tick. If a
 * tick-counted timeout passes first, it fails with an exception the caller supplies.
 */
using System;
using System.Threading.Tasks;

namespace Scope.Core
{
    public class WaitForPredicateTickTimeout
    {
        public async static Task Create(Func<bool> predicate, ITickProvider tickProvider, float timeout, Func<Exception> OnTimeout)
        {
            if (predicate == null)
            {
                throw new ArgumentNullException("predicate");
            }
            if (tickProvider == null)
            {
                throw new ArgumentNullException("tickProvider");
            }
            if (OnTimeout == null)
            {
                throw new ArgumentNullException("OnTimeout");
            }

            var predicateTcs = new TaskCompletionSource<bool>();
            Tick checkPredicate = (tick) =>
            {
                if (predicate())
                {
                    // TrySetResult is used because the predicate can stay true on later ticks, and
                    // a second SetResult would throw.
                    predicateTcs.TrySetResult(true);
                }
            };
            tickProvider.RegisterForTick(checkPredicate);
            // The first check runs immediately, so a condition that is already true completes
            // without waiting for a tick.
            checkPredicate(0f);


            var timeoutTcs = new TaskCompletionSource<bool>();
            var timer = new TickTimer(tickProvider, timeout, () => timeoutTcs.SetResult(true));

            // Either source can win. After a predicate win, the timer stays registered until it
            // fires and completes its own source, which nothing awaits.
            var completedTask = await Task.WhenAny(predicateTcs.Task, timeoutTcs.Task);
            // Unregistered only after the race ends; until then, a true predicate on a later tick
            // finds the source already completed and changes nothing.
            tickProvider.UnregisterTick(checkPredicate);

            if (completedTask == predicateTcs.Task)
            {
                return;
            }
            else
            {
                // OnTimeout is called only on this path, so its exception is created at the moment
                // of the timeout.
                throw OnTimeout();
            }
        }
    }
}

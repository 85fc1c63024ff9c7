/*
 * Awaits a task but gives up after a timeout that is counted by tick callbacks, not by wall-clock
 * time.
 */
using System;
using System.Threading.Tasks;

namespace Scope.Core
{
    public class TaskTickTimeout<T>
    {
        public async static Task<T> Create(Task<T> task, ITickProvider tickProvider, float timeout, Func<Exception> OnTimeout)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (tickProvider == null)
            {
                throw new ArgumentNullException("tickProvider");
            }
            if (OnTimeout == null)
            {
                throw new ArgumentNullException("OnTimeout");
            }

            var timeoutTcs = new TaskCompletionSource<bool>();
            // The timer starts counting at construction and completes timeoutTcs once, when the
            // time runs out.
            var timer = new TickTimer(tickProvider, timeout, () => timeoutTcs.SetResult(true));

            // If the task finishes first, awaiting it again returns its result or rethrows its
            // exception. If the timer finishes first, the exception built by OnTimeout is thrown,
            // and the original task is not cancelled.
            if (await Task.WhenAny(task, timeoutTcs.Task) == task)
            {
                return await task;
            }
            else
            {
                throw OnTimeout();
            }
        }
    }
}

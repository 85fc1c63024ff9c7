/*
 * Lets a coroutine wait on a Task by polling IsCompleted once per frame.
 */
using System.Collections;
using System.Threading.Tasks;

namespace Scope.Core
{
    public static class TaskExtensions
    {
        public static IEnumerator AsCoroutine(this Task task)
        {
            while (!task.IsCompleted)
            {
                yield return null;
            }

            // Rethrows the AggregateException inside the coroutine; a cancelled task ends without
            // throwing.
            if (task.IsFaulted)
            {
                throw task.Exception;
            }
        }
    }
}

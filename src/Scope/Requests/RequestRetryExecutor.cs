/*
 * Waits for a delay that grows linearly with each attempt, then re-runs a callback until a fixed
 * retry count is used up. RetryAsync awaits the time provider and throws
 * MaxRetriesExceededException when retries run out. RetryAsCoroutine does the same as a Unity
 * coroutine but calls a failure callback instead. Both share one counter that nothing resets, so
 * the limit covers the executor's whole lifetime.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using Scope.Core;
using UnityEngine;

namespace Scope.Requests
{
    public class MaxRetriesExceededException : Exception
    {
        public MaxRetriesExceededException(string message) : base(
            message: message)
        {
        }
    }

    public class RequestRetryExecutor
    {
        private const int DEFAULT_MAX_RETRIES = 5;
        private const float DEFAULT_TIME_BACKOFF = 1f;

        private readonly ITimeProvider timeProvider;
        private readonly int maxRetries;
        private readonly float timeBackoffInSeconds;

        /// <summary>
        /// Incremented before each wait; the delay is timeBackoffInSeconds times this value, so
        /// with the 1-second default the waits are 1, 2, 3, 4 and 5 seconds.
        /// </summary>
        private int retries = 0;

        public RequestRetryExecutor(ITimeProvider timeProvider) : this(timeProvider, DEFAULT_MAX_RETRIES, DEFAULT_TIME_BACKOFF)
        {
        }

        /// <summary>
        /// Values are not checked; a maxRetries of 0 or less makes the first call fail.
        /// </summary>
        public RequestRetryExecutor(ITimeProvider timeProvider, int maxRetries, float timeBackoffInSeconds)
        {
            this.timeProvider = timeProvider ?? throw new ArgumentNullException(nameof(timeProvider));
            this.maxRetries = maxRetries;
            this.timeBackoffInSeconds = timeBackoffInSeconds;
        }

        /// <summary>
        /// On exhaustion only failureCallback runs and nothing is yielded; otherwise it yields the
        /// wait and then the enumerator from retryCallback, so the retried work runs as a nested
        /// coroutine.
        /// </summary>
        public IEnumerator RetryAsCoroutine(Action failureCallback, Func<IEnumerator> retryCallback)
        {
            if (retries >= maxRetries)
            {
                failureCallback?.Invoke();
            }
            else
            {
                retries++;
                var iterationBackoff = timeBackoffInSeconds * retries;
                yield return timeProvider.WaitForSeconds(iterationBackoff);

                Debug.Log(
                    $"{nameof(RequestRetryExecutor)} -- Retrying after {iterationBackoff} seconds...");
                yield return retryCallback?.Invoke();
            }
        }

        /// <summary>
        /// Calls the retryCallback. We don't want to retry from the _same_ existing callback.
        /// Parameters cannot be fed. If you need to pass parameters it should be via a temporary Task.
        /// should avoid some of the callback complexity by being able to await the execution.
        /// </summary>
        public async Task<T> RetryAsync<T>(Func<Task<T>> retryCallback)
        {
            if (retryCallback == null)
            {
                throw new ArgumentNullException("You must specificy a retry callback.");
            }

            if (retries >= maxRetries)
            {
                throw new MaxRetriesExceededException($"Retries exceeded {maxRetries} retries");
            }
            else
            {
                retries++;

                var iterationBackoff = timeBackoffInSeconds * retries;

                await timeProvider.WaitForSecondsAsync(iterationBackoff);

                Debug.Log($"{nameof(RequestRetryExecutor)} -- Retrying after {iterationBackoff} seconds...");

                return await retryCallback();
            }
        }
    }
}

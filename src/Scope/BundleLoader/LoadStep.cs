/*
 * Runs one weighted unit of bundle loading and reports its progress and failure. LoadStep drives a
 * coroutine worker, while AwaitableLoadStep drives a Task-returning worker, either as a coroutine
 * or by awaiting it. Both hand themselves to the worker as ILoadProgress and keep any failure
 * instead of throwing it. Both set Progress to 1 when finished, including on failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Scope.Core;
using Scope.RemoteAR;

namespace Scope.BundleLoader
{
    public class AwaitableLoadStep : LoadStep, IAwaitableLoadStep
    {
        public delegate Task AsyncLoadStepWorker(ILoadProgress step);

        private readonly AsyncLoadStepWorker worker;

        public AwaitableLoadStep(string message, float weight, Func<ILoadProgress, Task> getWorker) : base(message, weight)
        {
            // The protected base constructor leaves the base worker unset; both overrides below
            // use this delegate instead.
            worker = x => WrapAsWorker(x, getWorker);
        }

        private static Task WrapAsWorker(ILoadProgress loadStep, Func<ILoadProgress, Task> getWorker)
        {
            return getWorker(loadStep);
        }

        public override IEnumerator Execute()
        {
            TaskCoroutine coroutine = new TaskCoroutine(worker(this));

            yield return coroutine.Run();

            // Any failure from the task is read off the coroutine after it completes rather than
            // propagated.
            Exception = coroutine.Exception;

            Progress = 1;
        }

        public async Task ExecuteAsync()
        {
            try
            {
                await worker(this);
            }
            catch (Exception exception)
            {
                Exception = exception;
            }
            finally
            {
                // Completion is signalled in finally, so listeners see 1 whether the worker
                // succeeded or failed.
                Progress = 1;
            }
        }
    }

    public class LoadStep : ILoadStep
    {
        public const string PROGRESS_MACRO = "{STEP_PROGRESS}";

        public delegate IEnumerator LoadStepWorker(ILoadProgress step);

        private float progress = 0;
        private Exception exception;
        private readonly LoadStepWorker worker;

        public string Message { get; private set; }
        public float Weight { get; private set; }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public float Progress
        {
            get => progress;
            set
            {
                // The event fires only on a real change, so setting 1 twice raises ProgressChanged
                // once.
                if (value != progress)
                {
                    progress = value;

                    ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(value));
                }
            }
        }

        public Exception Exception
        {
            get => exception;
            protected set
            {
                // TryGetInnerException is given a predicate that rejects AggregateException, so
                // the stored exception is the underlying failure rather than a Task wrapper.
                if (value.TryGetInnerException<Exception>(e => !(e is AggregateException), out var innerException))
                {
                    exception = innerException;
                    return;
                }

                exception = value;
            }
        }

        public bool IsFaulted => Exception != null;

        public LoadStep(string Message, float Weight, LoadStepWorker worker) : this(Message, Weight)
        {
            this.worker = worker ?? throw new ArgumentNullException(nameof(worker));
        }

        protected LoadStep(string Message, float Weight)
        {
            this.Message = Message;
            this.Weight = Weight;
        }

        public virtual IEnumerator Execute()
        {
            yield return null; // delay start by one frame, since many bundles don't have async steps

            yield return CoroutineUtils.RunThrowingIterator(worker(this),
                exception => Exception = exception);

            Progress = 1;
        }

        public static float SumStepWeights(IEnumerable<ILoadStep> steps)
        {
            // Returns 0 for no steps; weights 1 and 2.5 give 3.5.
            return steps.Sum(x => x.Weight);
        }
    }
}

/*
 * Wraps a Task so a Unity coroutine can wait on it frame by frame and then read any fault from
 * Exception instead of having it thrown.
 */
using System;
using System.Collections;
using System.Threading.Tasks;

using UnityEngine;

namespace Scope.Core
{
    public class TaskCoroutine
    {
        private Task task;

        public TaskCoroutine(Task task)
        {
            this.task = task;
        }

        public Exception Exception { get; private set; }
        public bool IsFaulted => Exception != null;

        public IEnumerator Run()
        {
            while (!task.IsCompleted)
            {
                yield return null;
            }

            // A cancelled task is completed but not faulted, so Exception stays null and IsFaulted
            // reads false.
            if (task.IsFaulted)
            {
                Exception = task.Exception;
            }
        }
    }
}

/*
 * Holds a bundle load error message and an optional exception, and writes them to the Unity log.
 */
using System;
using UnityEngine;

namespace Scope.BundleLoader
{
    /// <summary>
    /// A simple container class for ScopeBundle load and/or instantiation errors/messages.
    /// </summary>
    public class ScopeBundleErrorMessage
    {
        public readonly Exception Exception;
        public readonly string Message;

        /// <summary>
        /// Leaves Exception null, so Log writes only the header and the message.
        /// </summary>
        public ScopeBundleErrorMessage(string message)
        {
            Message = message;
        }

        public ScopeBundleErrorMessage(string message, Exception exception)
        {
            Message = message;
            Exception = exception;
        }

        /// <summary>
        /// Logs a header line first, then the exception if present, then the message unless it is
        /// null or empty.
        /// </summary>
        public void Log()
        {
            Debug.LogError("ScopeBundleErrorMessage, Logging Below:");

            if (Exception != null)
            {
                Debug.LogException(Exception);
            }

            if (!string.IsNullOrEmpty(Message))
            {
                Debug.LogError(Message);
            }
        }
    }
}

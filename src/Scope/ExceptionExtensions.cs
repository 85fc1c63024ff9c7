/*
 * Searches an exception and its nested causes depth-first for the first exception of a given type,
 * which can also be required to match a predicate.
 */
using System;

namespace Scope
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Recursively search for exception T.
        /// </summary>
        public static bool TryGetInnerException<T>(this Exception ex, out T found) where T : Exception
        {
            return TryGetInnerException<T>(ex, _ => true, out found);
        }
        /// <summary>
        /// Recursively search for exception T that matches the supplied predicate.
        /// </summary>
        public static bool TryGetInnerException<T>(this Exception ex, Func<T, bool> predicate, out T found) where T : Exception
        {
            // A match here stops the search; a typed exception that fails the predicate still has
            // its inner exceptions searched.
            if (ex is T typedException && predicate(typedException))
            {
                found = typedException;
                return true;
            }

            // handle aggregate exception...
            if (ex is AggregateException aggregateException && aggregateException.InnerExceptions.Count > 0)
            {
                // Children are tried in order; when none matches, the search ends without also
                // following the aggregate's InnerException property.
                foreach (var innerException in aggregateException.InnerExceptions)
                {
                    if (TryGetInnerException<T>(innerException, predicate, out found))
                    {
                        return true;
                    }
                }
            }
            // ...or the standard inner exception
            else if (ex?.InnerException != null)
            {
                // An empty aggregate also reaches this branch; a null ex falls through and returns
                // false.
                return TryGetInnerException<T>(ex.InnerException, predicate, out found);
            }

            found = null;
            return false;
        }
    }
}

/*
 * Raises an event that carries an Exception to its subscribers.
 */
using System;

namespace Scope.Core
{
    public interface IExceptionInterceptor
    {
        event Action<Exception> ExceptionCallback;
    }
}

/*
 * Coroutine helpers: one runs an action after a scaled-time delay, the other wraps an iterator so
 * any exception from it or its nested iterators goes to a done callback, which gets null on normal
 * completion.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Scope.RemoteAR {
  public static class CoroutineUtils {
    public static IEnumerator DelaySeconds(Action action, float delay) {
      yield return new WaitForSeconds(delay);
      action();
    }

    public static IEnumerator RunThrowingIterator(
        IEnumerator enumerator,
        System.Action<Exception> done) {
      while (true) {
        object current;
        // C# forbids yield return inside a try with a catch, so only MoveNext and Current sit in
        // the try and the yield comes after it.
        try {
          bool canMoveNext = enumerator.MoveNext();
          if (!canMoveNext) {
            break;
          }

          current = enumerator.Current;
        } catch (System.Exception e) {
          done(e);
          yield break;
        }

        if (current is IEnumerator) {
          // Nested coroutine.
          Exception nestedException = null;
          // Wrapping the nested iterator the same way lets its exceptions be caught here too.
          yield return RunThrowingIterator(
              current as IEnumerator,
              (ex) => { nestedException = ex; });
          if (nestedException != null) {
            done(nestedException);
            yield break;
          }
          // Nested coroutine finished successfully if no exception was
          // thrown.
        } else {
          // Regular yield (including null to wait for next frame).
          yield return current;
        }
      }

      done(null);
    }

  }  // class CoroutineUtils
} // namespace Scope.RemoteAR

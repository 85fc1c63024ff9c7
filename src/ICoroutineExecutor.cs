/*
 * Exposes Unity coroutine start and stop calls that take an IEnumerator and return Unity's
 * Coroutine handle.
 */
using UnityEngine;
using System.Collections;

public interface ICoroutineExecutor
{
	Coroutine StartCoroutine(IEnumerator coroutine);
	void StopCoroutine(IEnumerator coroutine);
}

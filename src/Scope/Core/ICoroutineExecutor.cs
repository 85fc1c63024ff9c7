/*
 * Mirrors MonoBehaviour's coroutine and repeated-invoke methods as a service; InvokeRepeating and
 * CancelInvoke pick their target method by its name string.
 */
using System.Collections;
using UnityEngine;

namespace Scope.Core
{
	public interface ICoroutineExecutor : IService
	{
		Coroutine StartCoroutine(IEnumerator coroutine);

		void StopCoroutine(IEnumerator coroutine);

		void InvokeRepeating(string methodName, float time, float repeatRate);

		void CancelInvoke(string methodName);
	}
}

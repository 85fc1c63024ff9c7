/*
 * Abstracts clock and frame timing, and offers waits both as a coroutine enumerator and as a Task.
 */
using System;
using System.Collections;
using System.Threading.Tasks;

namespace Scope.Core
{
	public interface ITimeProvider : IService
	{
		DateTime Now { get; }
		float RunTimeSeconds { get; }
		float DeltaTime { get; }
		int FrameCount { get; }

		IEnumerator WaitForSeconds(float seconds);
		Task WaitForSecondsAsync(float seconds);
	}
}

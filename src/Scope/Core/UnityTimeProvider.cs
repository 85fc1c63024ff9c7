/*
 * ITimeProvider backed by Unity's Time values and the system clock.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Threading.Tasks;

namespace Scope.Core
{
    public class UnityTimeProvider : ITimeProvider
    {
        /// <summary>
        /// Reports UTC, not local time.
        /// </summary>
        public DateTime Now => DateTime.UtcNow;
        public float RunTimeSeconds => UnityEngine.Time.time;
        public float DeltaTime => UnityEngine.Time.deltaTime;
        public int FrameCount => UnityEngine.Time.frameCount;

        public IEnumerator WaitForSeconds(float seconds)
        {
            yield return new WaitForSeconds(seconds);
        }

        /// <summary>
        /// Task.Delay follows real time, while the coroutine WaitForSeconds above follows Unity's
        /// scaled time, so the two can differ.
        /// </summary>
        public async Task WaitForSecondsAsync(float seconds)
        {
            await Task.Delay(TimeSpan.FromSeconds(seconds));
        }

        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void CleanUp()
        {
        }
    }
}

/*
 * Produces a made-up progress value that rises along 1 - e^(-t/timeConstant) from the Start time
 * and jumps to 1 once Done is called; Run calls Start, then at about 30 updates per second passes
 * each value to a callback until Done or the value reaches 0.99.
 */
using System.Collections;
using UnityEngine;

namespace Scope.Core {

  public interface IProgressFaker {
    void Start(float timeConstant = 1.0f);
    void Done();
    float ComputeProgress();
    IEnumerator Run(System.Action<float> progressCallback,
        float timeConstant = 1.0f);
  }

  public class ProgressFaker : IProgressFaker {
    float timeConstant;
    float startTime;
    bool isDone;

    public void Start(float timeConstant) {
      this.timeConstant = timeConstant;
      startTime = Time.time;
      isDone = false;
    }

    public void Done() {
      isDone = true;
    }

    public float ComputeProgress() {
      if (isDone) {
        return 1.0f;
      }

      float t = Time.time - startTime;
      // With timeConstant 1, one second after Start this gives 1 - e^-1 ≈ 0.632.
      return 1.0f - Mathf.Exp(-t / timeConstant);
    }

    public IEnumerator Run(System.Action<float> progressCallback,
        float timeConstant) {
      Start(timeConstant);

      float progress = 0.0f;
      while (!isDone && progress < 0.99f) {
        yield return new WaitForSecondsRealtime(1.0f / 30);
        progress = ComputeProgress();
        progressCallback(progress);
      }
    }
  } // class ProgressFaker

} // namespace Scope.Core

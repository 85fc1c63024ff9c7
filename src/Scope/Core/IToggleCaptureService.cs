/*
 * Starts and stops capturing, exposing whether capture is currently running.
 */
namespace Scope.Core
{
  public interface IToggleCaptureService : IService
  {
    bool IsCapturing { get; }

    void StartCapture();

    void StopCapture();
  }
}

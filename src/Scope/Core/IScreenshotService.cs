using System.Threading.Tasks;

namespace Scope.Core
{
  /// <summary>
  /// Take a screenshot of any current frame buffer and make it available.
  /// </summary>
  public interface IScreenshotService : IService
  {
    /// <summary>
    /// Check CanTakeScreenshot before calling capture, because capture may not be possible on every
    /// frame or platform.
    /// </summary>
    bool CanTakeScreenshot { get; }

    Task<byte[]> CaptureScreenshotAsPNG();
  }
}

/*
 * Exposes a still image's raw bytes, size and orientation, plus a method to request one.
 */
namespace Scope.Core
{
  public interface IStillImageProvider : IService
  {
    byte[] StillRawBytes { get; }
    int StillWidth { get; }
    int StillHeight { get; }
    global::QuadTexcoords StillOrientation { get; }
    void RequestStill();
  }
}

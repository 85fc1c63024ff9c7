/*
 * Camera image contracts: a provider that starts and stops capture, an extended provider that adds
 * and removes observers, and an observer that receives unencoded camera frames.
 */
namespace Scope.Core.VideoPipeline {
    public interface ICameraStreamObserver {
        void ProcessUnencodedCameraFrame(UnencodedCameraFrame frame);
    }

    public interface IExtendedImageProvider {
        void AddCameraStreamObserver(ICameraStreamObserver observer);
        void RemoveCameraStreamObserver(ICameraStreamObserver observer);
    }

    public interface IImageProvider {
        void StartCapture();
        void StopCapture();
    }
}

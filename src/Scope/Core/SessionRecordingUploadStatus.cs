/*
 * Status values a recording upload reports through UploadStatus.
 */
namespace Scope.Core
{
  public enum SessionRecordingUploadStatus
  {
    Queued,
    Waiting,
    InProgress,
    Complete,
    Error
  }
}

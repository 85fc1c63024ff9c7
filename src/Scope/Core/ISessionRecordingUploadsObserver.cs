/*
 * Lists current recording uploads and raises an event as each is added or removed, passing the
 * upload through a shared delegate type.
 */
using System.Collections.Generic;

namespace Scope.Core
{
  public delegate void SessionRecordingUploadChange(ISessionRecordingUpload sessionRecordingUpload);

  public interface ISessionRecordingUploadsObserver : IService
  {
    event SessionRecordingUploadChange SessionRecordingUploadAdded;
    event SessionRecordingUploadChange SessionRecordingUploadRemoved;

    IEnumerable<ISessionRecordingUpload> Uploads { get; }
  }
}

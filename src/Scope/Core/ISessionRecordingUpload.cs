/*
 * One recording upload: its session GUID, description, start time, status and progress;
 * INotifyPropertyChanged lets views rebind as these change.
 */
using System;
using System.ComponentModel;

namespace Scope.Core
{
  public interface ISessionRecordingUpload : INotifyPropertyChanged
  {
    Guid               SessionRecordingGUID { get; }
    string             Description          { get; }
    DateTime           StartTime            { get; }
    SessionRecordingUploadStatus UploadStatus         { get; }
    float              Progress             { get; }
  }
}

/*
 * Exceptions a file picker throws: an abstract base, one for cancellation, and one for unsupported
 * use that carries a message.
 */
using System;

namespace Scope.Core.DocumentViewer
{
  public abstract class FilePickerException : Exception { }
    
  public class FilePickerCancellationException : FilePickerException { }

  public class FilePickerUnsupportedException : FilePickerException
  {
    public string ErrorMessage { get; }

    public FilePickerUnsupportedException(string errorMessage)
    {
      ErrorMessage = errorMessage;
    }
  }
}

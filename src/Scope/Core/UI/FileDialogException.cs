/*
 * Exception types for file dialog failures: a missing file, a file over the size limit that
 * carries both sizes, and an unsupported case that carries its own message text.
 */
using System;

namespace Scope.Core.UI
{
	public abstract class FileDialogException : Exception
	{
		/// <summary>
		/// The constructor is protected, so only subclasses are created. None of them pass a
		/// message to Exception, so their details live in their own properties.
		/// </summary>
		protected FileDialogException() : base()
		{

		}
    }

    public class FileDialogFileMissingException : FileDialogException
    {

    }

    public class FileDialogSizeLimitExceededException : FileDialogException
    {
        public FileSize ActualFileSize { get; }
        public FileSize MaximumFileSize { get; }

        public FileDialogSizeLimitExceededException(FileSize actual, FileSize maximum)
        {
            ActualFileSize = actual;
            MaximumFileSize = maximum;
        }
    }

    public class FileDialogUnsupportedException : FileDialogException
    {
        public string ErrorMessage { get; }

        public FileDialogUnsupportedException(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }
    }
}

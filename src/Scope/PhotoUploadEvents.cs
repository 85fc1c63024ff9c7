/*
 * Event arguments for barcode scans, photo capture and photo upload. Each class keeps the one
 * value passed to its constructor in a read-only field or get-only property, with no validation or
 * null check.
 */
using System;

namespace Scope
{
	public class ScanBarcodeImageEventArgs : EventArgs
	{
		public readonly IBarcodeResult Result;

		public ScanBarcodeImageEventArgs(IBarcodeResult result)
		{
			Result = result;
		}
	}

	public class TakePhotoImageEventArgs : EventArgs
	{
		public readonly IChecklistImage Image;

		public TakePhotoImageEventArgs(IChecklistImage image)
		{
			Image = image;
		}
	}

	public class TakePhotoEventArgs : EventArgs
	{
		public readonly int DelaySeconds;

		public TakePhotoEventArgs(int delaySeconds)
		{
			DelaySeconds = delaySeconds;
		}
	}

	public class PhotoUploadCompleteEventArgs : EventArgs
	{
		public PhotoIdentifier PhotoIdentifier { get; }

		public PhotoUploadCompleteEventArgs(PhotoIdentifier PhotoIdentifier)
		{
			this.PhotoIdentifier = PhotoIdentifier;
		}
	}

}

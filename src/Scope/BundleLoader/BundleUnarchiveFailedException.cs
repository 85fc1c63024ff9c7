/*
 * Exception raised when a bundle cannot be unarchived, with an optional inner exception carrying
 * the underlying failure.
 */
using System;

namespace Scope.BundleLoader
{
	public class BundleUnarchiveFailedException : Exception
	{
		public BundleUnarchiveFailedException(string message)
			: base(message)
		{
		}

		public BundleUnarchiveFailedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}

/*
 * Turns an int into a Guid whose first field is the value and whose other bytes are all zero.
 */
using System;

namespace Scope.BundleLoader
{
	public static class IntExtensions
	{
		public static Guid AsGuid(this int value)
		{
			return new Guid(value, 0, 0, new byte[8]);
		}
	}
}

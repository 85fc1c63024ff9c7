/*
 * A boolean flag stored as an int of 0 or 1 so that writes can use Interlocked.Exchange. Reading
 * converts the int back to bool, and any non-zero value counts as true.
 */
using System;
using System.Threading;

namespace Scope.Utility
{
	public class SharedFlag
	{
		private int interlockValue = Convert.ToInt32(false);

		public void SetTrue() => Interlocked.Exchange(ref interlockValue, Convert.ToInt32(true));
		public void SetFalse() => Interlocked.Exchange(ref interlockValue, Convert.ToInt32(false));

		public static implicit operator bool(SharedFlag flag) => Convert.ToBoolean(flag.interlockValue);
	}
}

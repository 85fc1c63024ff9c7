/*
 * Internal time units, ordered from hours down to milliseconds.
 */
namespace Scope
{
	internal enum TimeQuantity
	{
		Hours,
		Minutes,
		Seconds,
		Milliseconds,
	}
}

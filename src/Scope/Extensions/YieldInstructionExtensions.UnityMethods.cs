using System.Collections;
using UnityEngine;

namespace Scope.Extensions
{
	public static class YieldInstructionExtensions
	{
		/// <summary>
		/// Converts a CustomYieldInstruction to an IEnumerator for the purpose
		/// of returning it from another coroutine
		/// </summary>
		/// 
		/// <param name="coroutine">
		/// The CustomYieldInstruction to convert to an IEnumerator
		/// </param>
		public static IEnumerator ToIEnumerator(this CustomYieldInstruction coroutine)
		{
			// The enclosing coroutine waits on this single instruction, then the wrapper ends.
			yield return coroutine;
		}

		/// <summary>
		/// Converts a YieldInstruction to an IEnumerator for the purpose
		/// of returning it from another coroutine
		/// </summary>
		/// 
		/// <param name="coroutine">
		/// The YieldInstruction to convert to an IEnumerator
		/// </param>
		public static IEnumerator ToIEnumerator(this YieldInstruction coroutine)
		{
			// Same single-step wrapper for built-in yield instructions.
			yield return coroutine;
		}
	}
}

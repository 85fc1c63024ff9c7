/*
 * Exposes a cached value of T and whether one is present.
 */
using UnityEngine;

namespace Scope
{
	public interface ICached<T>
	{
		T Cached();

		bool IsCached { get; }
	}
}

/*
 * Holds two small immutable carriers: ARData pairs an AR bundle description with an AR content
 * description in readonly fields, and SequenceCount wraps one count that is set once at
 * construction.
 */
using Scope.BundleLoader;
using UnityEngine;

namespace Scope.Core
{
	public class ARData
	{
		public readonly IArBundleDescription ARBundle;
		public readonly IArContentDescription ARContent;

		public ARData(IArBundleDescription ARBundle, IArContentDescription ARContent)
		{
			this.ARBundle = ARBundle;
			this.ARContent = ARContent;
		}
	}

	public struct SequenceCount
	{
		/// <summary>
		/// The number of loads that have been closed.
		/// </summary>
		public int Count { get; }

		public SequenceCount(int Count)
		{
			this.Count = Count;
		}
	}
}

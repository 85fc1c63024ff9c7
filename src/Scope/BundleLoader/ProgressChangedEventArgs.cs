/*
 * Event data carrying one progress value, fixed at construction.
 */
using System;

namespace Scope.BundleLoader
{
	public class ProgressChangedEventArgs : EventArgs
	{
		public float Progress { get; }

		public ProgressChangedEventArgs(float progress)
		{
			Progress = progress;
		}
	}
}

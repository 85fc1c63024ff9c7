/*
 * Event payload announcing a new annotation space; the constructor rejects null, so subscribers
 * can read newSpace without checking.
 */
using System;

namespace Scope.Core
{
	public class AnnotationSpaceEventArgs : EventArgs
	{
		public IAnnotationSpace newSpace { get; private set; }

		public AnnotationSpaceEventArgs(IAnnotationSpace newSpace)
		{
			if (newSpace == null)
			{
				throw new ArgumentNullException("newSpace");
			}
			this.newSpace = newSpace;
		}
	}
}

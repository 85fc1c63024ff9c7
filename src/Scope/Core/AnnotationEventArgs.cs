/*
 * Event payloads that carry one annotation, with a generic form that keeps its concrete type.
 */
using System;

namespace Scope.Core
{
	public class AnnotationEventArgs : EventArgs
	{
		public IAnnotation Annotation { get; set; }
	}

	public class AnnotationEventArgs<T> : EventArgs
		where T : IAnnotation
	{
		public T Annotation { get; set; }
	}
}

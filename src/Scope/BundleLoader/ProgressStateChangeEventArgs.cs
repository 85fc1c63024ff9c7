using System;
using UnityEngine.Assertions;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Additional information about a step progress state.
	/// </summary>
	public class ProgressStateChangeEventArgs : EventArgs
	{
		/// <summary>
		/// Expected on a 0-100 scale, not 0-1, but this is not checked.
		/// </summary>
		public float Progress { get; private set; }
		public string Title { get; private set; }
		public string Message { get; private set; }
		public bool Cancellable { get; private set; }

		/// <param name="progress">A 0-100 number representing overall progress.</param>
		/// <param name="title">A title for the current step action, limit of ~24 characters</param>
		/// <param name="message">A description of the step actions in context, limit of ~32 characters</param>
		/// <param name="cancellable">Whether this step operation can be canceled by the user.</param>
		public ProgressStateChangeEventArgs(float progress, string title, string message, bool cancellable)
		{
			Progress = progress;
			Title = title;
			Message = message;
			Cancellable = cancellable;
		}
	}
}

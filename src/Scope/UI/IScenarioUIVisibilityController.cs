using Scope.Core;
using System;
using System.Collections.Generic;

namespace Scope.UI
{
	/// <summary>
	/// Starts at 1, so a default value of 0 matches neither member.
	/// </summary>
	public enum CalloutVisibility
	{
		Visible	       = 1,
		NotVisible     = 2
	}

	/// <summary>
	/// Controls how scenario UI is shown over the course of the steps.
	/// </summary>
	public interface IScenarioUIVisibilityController : IService
	{
		event EventHandler<UIVisibilityChangeEventArgs> UIVisibilityChanged;

		UIVisibilityState State { get; }


		/// <summary>
		/// Initialize is given the step types in use, before Activate is called.
		/// </summary>
		void Initialize(IEnumerable<StepType> stepTypes);
		/// <summary>
		/// Deinitialize the CalloutsManager. This method should be called prior to destroying the object that implements this interface.
		/// </summary>
		void Deinitialize();
		void Activate();
		void Deactivate();
		/// <summary>
		/// Block and Unblock are expected to be called in pairs.
		/// </summary>
		void Block();
		void Unblock();
		/// <summary>
		/// Updates visibility for the given step.
		/// </summary>
		void Refresh(IStep current);
	}
}

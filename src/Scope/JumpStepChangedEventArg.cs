using System;

namespace Scope
{
	/// <summary>For convenience in events about a step</summary>
	public class JumpStepChangedEventArg : EventArgs
	{
		/// <summary>The <see cref="Step.ID"/> of the step that the sequence jumps to.</summary>
		public readonly int StepID;

		/// <summary>Whether or not the 'jump' should involve a change to the navigation history stack.</summary>
		public readonly bool NoHistory;
		
		/// <summary>
		/// By default the jump keeps navigation history.
		/// </summary>
		public JumpStepChangedEventArg(int stepID, bool noHistory = false)
		{
			this.StepID = stepID;
			this.NoHistory = noHistory;
		}
	}
}

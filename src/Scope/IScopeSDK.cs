using Scope.Core;
using Scope.UI;
using System;
using System.Collections.Generic;
using UnityEngine.XR;

namespace Scope
{
	/// <summary>
	/// The interface for a scene integration. Interfaces to all important scope sdk features
	/// </summary>
	public interface IScopeSDK : ICoroutineExecutor
	{
		/// <summary>
		/// Raised before a step change is carried out, giving listeners the chance to confirm it.
		/// </summary>
		event EventHandler<StepNavigationConfirmationEventArgs> StepNavigationConfirmation;
		event EventHandler<StepDequeuedEventArgs> StepDequeued;
		event EventHandler<PreStepProcessingEventArgs> PreStepProcessing;
		event EventHandler<StepLoadRequestArgs> StepLoadRequested;
		event EventHandler<PostStepProcessingEventArgs> PostStepProcessing;
		/// <summary>
		/// The Send*Sync events fire after local navigation so that other participants can mirror
		/// the same step change.
		/// </summary>
		event EventHandler<JumpStepChangedEventArg> SendJumpStepSync;
		event EventHandler SendForwardStepSync;
		event EventHandler SendBackStepSync;
		event EventHandler<LinkNameStepChangedEventArg> SendLinkNameStepSync;
		event EventHandler ProcedureFinished;
		event Action<Modality> ModalityChanged;

		/// <summary>
		/// Navigation entry points; each one takes a NavigationSource and a permalink so the change
		/// can be attributed to whoever caused it.
		/// </summary>
		void StartFirstStep();
		void Next(NavigationSource navigationSource, UserPermaLink permalink);
		void Previous(NavigationSource navigationSource, UserPermaLink permalink);
		void NextByLinkName(NavigationSource navigationSource, string linkName, UserPermaLink permalink);
		/// <summary>
		/// With noHistory set, the jump is not recorded, so Previous will not return to the step
		/// being left.
		/// </summary>
		void JumpTo(NavigationSource navigationSource, int id, UserPermaLink permalink, bool noHistory = false);

		Modality Modality { get; set; }

		/// <summary>
		/// Applies to callouts across all steps, whatever each step sets for itself.
		/// </summary>
		CalloutVisibility GlobalCalloutVisibilityOverride { get; set; }

		IScopeFlow scopeFlow { get; }
		IUser User { get; }
		IARPlatform ARPlatform { get; }
		Version SDKVersion { get; }
		IChecklistModule ChecklistModule { get; }

		IEnumerable<StepType> ActiveStepTypes { get; }

		Boolean IsActive { get; }

		IScenarioUIVisibilityController UIVisibilityController { get; }

		void AutoStartVideoCards();

		/// <summary>
		/// Enable or disable the scope sdk. This controls visibility of the scope UI.
		/// If false, the only way to open the UI is through voice commands or custom trigger actions.
		/// </summary>
		void SetActive(bool enable);

		/// <summary>
		/// Immediately finish the procedure
		/// </summary>
		void FinishProcedure();

		/// <summary>
		/// Must be called before any navigation call, and Deinitialize should be called before the
		/// object is discarded.
		/// </summary>
		void Initialize(Step stepToStartOn, IStepNavigation levelManager, IScenarioUIVisibilityController uiVisibilityController, IPropertyBindingLocator propertyBindingLocator, IVisibilityManager visibilityManager, IUser user);
		void Deinitialize();
		/// <summary>
		/// Tick and LateTick are driven each frame by the host, in that order.
		/// </summary>
		void Tick();
		void LateTick();

		/// <summary>
		/// Returns the value of a named property as a string.
		/// </summary>
		string GetProperty(string property);
	}
}

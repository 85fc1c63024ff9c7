/*
 * Shows or hides the scenario UI, where visible means active and not blocked. Block, Unblock,
 * Activate and Deactivate each set one flag and call Refresh with the remembered step, which
 * recomputes visibility and switches the legacy step types. UIVisibilityChanged fires only when
 * visibility actually flips. Initialize supplies the step types and activates; Deinitialize and
 * CleanUp forget them and the step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Scope.UI
{
		public class ScenarioUIVisibilityController : Core.IService, IScenarioUIVisibilityController
		{
				IStep current;

				public event EventHandler<UIVisibilityChangeEventArgs> UIVisibilityChanged;
				public UIVisibilityState State { get; private set; }

				IEnumerable<StepType> LegacyStepTypes = Enumerable.Empty<StepType>();

				public ScenarioUIVisibilityController(bool isActive, bool isBlocked)
				{
						State = new UIVisibilityState(isActive, isBlocked, false);
						// Nothing can be subscribed yet, so this only sets IsVisible from the
						// given flags.
						Refresh(current);
				}

				/// <summary>
				/// setup yo self
				/// </summary>
				public void Initialize(IEnumerable<StepType> legacyStepTypes)
				{
						LegacyStepTypes = legacyStepTypes;
						Activate();
				}
				/// <summary>
				/// Leaves State and the step types' activation as they are; it only forgets the
				/// step and the list.
				/// </summary>
				public void Deinitialize()
				{
						current = null;
						LegacyStepTypes = Enumerable.Empty<StepType>();
				}

				public void Block() { State.IsBlocked = true; Refresh(current); }
				public void Unblock() { State.IsBlocked = false; Refresh(current); }
				public void Activate() { State.IsActive = true; Refresh(current); }
				public void Deactivate() { State.IsActive = false; Refresh(current); }

				public void Refresh(IStep current)
				{
						this.current = current;

						var oldState = State.IsVisible;
						State.IsVisible = State.IsActive && !State.IsBlocked;

						if (State.IsVisible)
								ActivateSteps();
						else
								DeactivateSteps();

						if (State.IsVisible != oldState)
								UIVisibilityChanged?.Invoke(this, new UIVisibilityChangeEventArgs(State));
				}

				void ActivateSteps()
				{
						// With no step, no Properties or no StepType entry, hasStepType stays
						// false and every legacy step type is deactivated.
						var stepType = string.Empty;
						var hasStepType = false;
						if (current != null && current.Properties != null)
								hasStepType = current.Properties.TryGetValue("StepType", out stepType);

						foreach (var stepType2 in LegacyStepTypes)
						{
								// Only step types compatible with the current step's StepType
								// string are activated; every other one is deactivated on the same
								// pass.
								if (hasStepType && stepType2.IsCompatible(stepType))
										stepType2.Activate();
								else
										stepType2.Deactivate();
						}
				}

				void DeactivateSteps()
				{
						foreach (var stepType in LegacyStepTypes)
								stepType.Deactivate();
				}

				public void CleanUp() => Deinitialize();
		}
}

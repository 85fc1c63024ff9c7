/*
 * Finds a scenario by numeric id. It gathers online scenarios, local scenarios and local glTF
 * bundles into one list, tagging each with its load type, and waits for that list under a
 * wall-clock timeout. The first match gets its details filled in by the provider before it is
 * returned. A missing id raises ScenarioNotFoundException, and a timeout raises
 * ScenarioTimeoutException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Scope.BundleLoader;

namespace Scope.Core
{
	public class ScenarioNotFoundException : System.Exception
	{
		public ScenarioNotFoundException() { }
	}

	public class ScenarioTimeoutException : System.TimeoutException
	{
		public ScenarioTimeoutException() { }
	}

	public class ScenarioRetriever : ServiceBase, IScenarioRetriever
	{
		private readonly IWorkLinkScenarioProvider scenarioProvider;

		/// <summary>
		/// In seconds; GetScenarios turns it into 15000 milliseconds for Task.Delay.
		/// </summary>
		public const float SCENARIOS_TIMEOUT = 15;

		public ScenarioRetriever(IWorkLinkScenarioProvider scenarioProvider)
		{
			this.scenarioProvider = scenarioProvider ?? throw new System.ArgumentNullException(nameof(scenarioProvider));
		}

		public async Task<(IScenarioDescription, ScenarioLoadType)> GetScenario(int scenarioID)
		{
			var scenarios = await GetScenarios(SCENARIOS_TIMEOUT);

			try
			{
				// First throws InvalidOperationException when no id matches, and the catch maps
				// that to ScenarioNotFoundException; an InvalidOperationException from
				// UpdateDetails is mapped the same way.
				var data = scenarios.First(s => s.Item1.Id == scenarioID);

				// Update the scenario object with additional details so callers have everything they need...
				await scenarioProvider.UpdateDetails(data.Item1);

				return data;
			}
			catch (InvalidOperationException)
			{
				throw new ScenarioNotFoundException();
			}
		}

		private async Task<IEnumerable<(IScenarioDescription Scenario, ScenarioLoadType LoadType)>> GetScenarios(float timeout)
		{
			// Example: 15 seconds becomes 15000 ms; the cast drops any fraction below a
			// millisecond.
			var completionTime = (int)(timeout * 1000);
			var scenariosTask = GetScenariosRoutine();
			// On timeout the scenarios task is not cancelled; it keeps running and its result is
			// ignored.
			var tastWithTimeout = await Task.WhenAny(scenariosTask, Task.Delay(completionTime));
			if (tastWithTimeout == scenariosTask)
			{
				return await scenariosTask;
			}
			else
			{
				throw new ScenarioTimeoutException();
			}
		}

		private async Task<IEnumerable<(IScenarioDescription Scenario, ScenarioLoadType LoadType)>> GetScenariosRoutine()
		{
			// The three sources are awaited one after another, so their times add up against the
			// single timeout.
			var onlineScenarios = await scenarioProvider.GetOnlineScenarios();
			var offlineScenarios = await scenarioProvider.GetLocalScenarios();
			var gltfBundles = await scenarioProvider.GetLocalGLTFBundles();

			// A null source is skipped, and the list order is online, then local, then glTF, so
			// First prefers an online entry when ids repeat.
			var allScenarios = new List<(IScenarioDescription, ScenarioLoadType)>();

			// ONLINE FIRST...
			if (onlineScenarios != null)
			{
				foreach (var scenario in onlineScenarios)
				{
					allScenarios.Add((scenario, ScenarioLoadType.Online));
				}
			}

			// OFFLINE SECOND...
			if (offlineScenarios != null)
			{
				foreach (var scenario in offlineScenarios)
				{
					allScenarios.Add((scenario, ScenarioLoadType.Local));
				}
			}

			// BUNDLES LAST...
			if (gltfBundles != null)
			{
				foreach (var scenario in gltfBundles)
				{
					allScenarios.Add((scenario, ScenarioLoadType.LocalglTFOnly));
				}
			}

			return allScenarios;
		}
	}
}

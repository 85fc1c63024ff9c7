using System.Threading.Tasks;
using UnityEngine;

namespace Scope.Core
{
	/// <summary>
	/// Hands the URL to the platform's browser.
	/// </summary>
	public class ScenarioUrlOpener : IScenarioUrlOpener
	{
		public Task OpenURL(string url)
		{
			Application.OpenURL(url);
			return Task.CompletedTask;
		}
	}
}

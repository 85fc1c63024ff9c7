using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Component for deserializing the UI data for awards
	/// </summary>
	public interface IUIDataDeserializer
	{
		/// <summary>
		/// Deserializes the data for all ui on all steps.
		/// </summary>
		/// <param name="uiDataExtensionBody">The ui extension body from the scenario .json file.</param>
		/// <returns>Dictionary of StepIds mapped to the ui data object for that step.</returns>
		Dictionary<Guid, IStepUIData> Deserialize(JToken uiDataExtensionBody);
	}
}

using System.Collections.Generic;
using UnityEngine;

namespace Scope.Core
{
	/// <summary>
	/// Keeps the data source and the subscribed keys of the current connection.
	/// </summary>
	public class IoTDataService : IIoTDataService
	{
		private string uri;
		private readonly List<string> subscriptionKeys = new List<string>();

		public void Connect(string uri, List<string> subscriptionKeys)
		{
			Disconnect();
			this.uri = uri;
			this.subscriptionKeys.AddRange(subscriptionKeys ?? new List<string>());
			Debug.Log($"IoT data source {uri}: subscribed to {string.Join(", ", this.subscriptionKeys)}");
		}

		public void Disconnect()
		{
			if (uri != null)
				Debug.Log($"IoT data source {uri}: disconnected");
			uri = null;
			subscriptionKeys.Clear();
		}
	}
}

/*
 * Plain record pairing a scenario id with its access time.
 */
using System;

namespace Scope.Core
{
	public class RecentScenarioPersistenceData
	{
		public string Id { get; set; }

		public DateTime AccessTime { get; set; }
	}
}

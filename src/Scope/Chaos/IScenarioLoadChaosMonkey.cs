/*
 * A service contract whose enabling is awaited, whose disabling is immediate, and whose current
 * state can be read.
 */
using System.Threading.Tasks;
using Scope.Core;

namespace Scope.Chaos
{
	public interface IScenarioLoadChaosMonkey : IService
	{
		bool Enabled { get; }
		Task Enable();
		void Disable();
	}
}

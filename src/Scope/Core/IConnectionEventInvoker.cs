/*
 * The raising side of the connection events, with one invoke method for each event in
 * IConnectionCallbacks and matching argument types.
 */
namespace Scope.Core
{
	public interface IConnectionEventInvoker
	{
		void OnConnectingInvoke(CallDirection direction);
		void OnConnectedInvoke(CallDirection direction);
		void OnReconnectedInvoke(CallDirection direction);
		void OnDisconnectedInvoke(CallSessionChange reason);
		void OnSessionReconnectingInvoke();
	}
}

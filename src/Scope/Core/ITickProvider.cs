/*
 * Per-frame callback registry; Tick delegates get the frame delta, and normal and late ticks
 * register and unregister separately.
 */
namespace Scope.Core
{
	public delegate void Tick(float frameDelta);

	public interface ITickProvider : IService
	{
		void RegisterForTick(Tick tickMethod);
		void UnregisterTick(Tick tickMethod);
		void RegisterForLateTick(Tick tickMethod);
		void UnregisterLateTick(Tick tickMethod);
	}
}

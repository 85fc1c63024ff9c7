/*
 * Declares the contract for objects that consume recorded annotation events.
 */
namespace Scope.RemoteAR
{
    public interface IRecordable
    {      
        void HandleEvent(RecorderEvent evnt);
    }
}

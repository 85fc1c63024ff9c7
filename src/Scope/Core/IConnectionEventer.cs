namespace Scope.Core
{
    /// <summary>
    /// The service that raises the connection lifecycle events of IConnectionCallbacks.
    /// </summary>
    public interface IConnectionEventer : IConnectionCallbacks, IService
    {
    }
}

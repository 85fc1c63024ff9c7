namespace Scope.Core
{
  /// <summary>
  /// An API for registering and finding interface based services at runtime.
  /// </summary>
  public interface IServiceLocator
  {
    /// <param name="noThrow">Optionally returns the service or null.</param>
    /// <returns>The service for the specified interface or throws if not found.</returns>
    T GetService<T>( bool noThrow = false ) where T : IService;
    /// <returns>True is the service is registered for the specified interface.</returns>
    bool HasService<T>() where T : IService;
  }
}

namespace Scope.Core.NetworkServices
{
    /// <summary>
    /// Resolves the Zeus server instances from their configurations and tracks the current one.
    /// </summary>
    public interface IZeusServiceResolver : INetworkServiceResolver<IZeusServiceInstance,
                                                                    IZeusConfiguration>
    {
    }
}

/*
 * Separates reading the application mode, standard or serverless, from the service that can set or
 * reset it. Consumers that only need read access can therefore depend on the provider interface
 * alone.
 */
namespace Scope.Core
{
    public enum ApplicationMode
    {
        STANDARD,
        SERVERLESS
    };

    public interface IApplicationModeConfigurationService : IApplicationModeConfigurationProvider, IService
    {
        void SetApplicationMode(ApplicationMode applicationMode);
        void ResetMode();
    }

    public interface IApplicationModeConfigurationProvider
    {
        bool IsInServerlessMode { get; }
        ApplicationMode CurrentApplicationMode { get; }
    }
}

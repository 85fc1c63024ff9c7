/*
 * Service that hands out the IUserSettings object.
 */
namespace Scope.RemoteAR.Services
{
    public interface IUserSettingsService : Scope.Core.IService
    {
        IUserSettings Settings { get; }
    }
}

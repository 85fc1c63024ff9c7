/*
 * TURN instance carrying a username, password and update key, with credentials renewed through
 * UpdateCredentials with a TTL, a validity flag and a near-expiry event.
 */
using System;

namespace Scope.Core.NetworkServices
{
    public interface ITurnServiceInstance : IServiceInstance, IServiceLocation
    {
        event EventHandler OnNearExpiry;
        string UpdateKey { get; }
        string Username { get; }
        string Password { get; }
        bool HasValidCredentials { get; }
        void UpdateCredentials(string username, string password, int TTL);
    }
}

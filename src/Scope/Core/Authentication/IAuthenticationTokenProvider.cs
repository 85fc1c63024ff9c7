/*
 * Exposes the current auth token with a change event, explicit start and stop of listening, and
 * Clear.
 */
using System;

namespace Scope.Core.Authentication
{
  public interface IAuthenticationTokenProvider : IService
  {
    event EventHandler OnTokenChanged;

    string AuthToken { get; }

    void StartListening();
    void StopListening();
    void Clear();

    [ Obsolete( "For supporting legacy login flow (pre-SSO). Don't write new code that uses this." ) ]
    void SetTokenForLegacyLogin( string token );
  }
}

/*
 * Starts single sign-on for a username and returns a string result.
 */
using UnityEngine;

namespace Scope.Core.Authentication
{
  public interface ISSOManager
  {
    string StartSSOAuthentication( string username );
  }
}

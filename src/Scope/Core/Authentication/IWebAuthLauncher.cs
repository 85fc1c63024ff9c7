/*
 * Launching a URL yields a browser handle, while a redirect URL and a close reason complete the
 * web sign-in flow.
 */
using UnityEngine;

namespace Scope.Core.Authentication
{
  public interface IWebAuthRedirect
  {
    string RedirectURL { get; }
  }

  public enum WebAuthClosedReason
  {
    Error,
    Canceled,
    Succeeded
  }

  public interface IWebAuthLauncher : IService
  {
    IWebAuthBrowser Launch( string url );
  }
}

namespace Scope.Core.Authentication
{
  /// <summary>
  /// Handle to a browser opened by IWebAuthLauncher.Launch.
  /// </summary>
  public interface IWebAuthBrowser
  {
  }
}

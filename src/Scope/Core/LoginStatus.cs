/*
 * Login stages: none, authenticated but awaiting EULA acceptance, and full.
 */
namespace Scope.Core
{
  public enum LoginStatus
  {
    None,
    AuthenticatedWithEulaPending,
    Full
  }
}

/*
 * Modes passed to SwitchServiceMode: standalone, expert or tech.
 */
namespace Scope.Core
{
  public enum SessionServiceMode
  {
    STANDALONE,
    EXPERT,
    TECH
  }
}

/*
 * Viewing modes: live, precision, view and low bandwidth.
 */
namespace Scope.Core
{
  public enum ViewingMode
  {
    LIVE,
    PRECISION,
    VIEW,
    LOWBANDWIDTH
  }
}

/*
 * Exposes a version string alongside a Version value.
 */
using Scope.RemoteAR;

namespace Scope.Core
{
  public interface IVersionConfiguration : IService
  {
    string VersionString { get; }
    Version Version { get; }
  }
}

/*
 * Permission flags for platform work-link support and for viewing local or online scenarios.
 */
using Scope.WebModels;

namespace Scope.Core
{
  public interface IWorkLinkPermissionsProvider : IPermissionsProvider, IService 
  {
    bool PlatformSupportsWorkLink { get; }
    bool CanViewLocalScenarios { get; }
    bool CanViewOnlineScenarios { get; }
  }
}

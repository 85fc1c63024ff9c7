/*
 * Per-region network configurations, with methods overriding the Zeus address, port and
 * certificate, and the TURN address, port and credentials.
 */
using System.Collections.Generic;

namespace Scope.Core.NetworkServices
{
  public interface IConfiguration
  {
    IEnumerable<IRegionConfiguration> RegionConfigurations { get; }

    void OverrideZeus ( string address, ushort port, string certificate );
    void OverrideTurn ( string address, ushort port, string username, string password );
  }
}

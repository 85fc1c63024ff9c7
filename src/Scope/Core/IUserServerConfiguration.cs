/*
 * Combines proxy, TURN, master server and CMS settings; user overrides apply onto a configuration,
 * reset, or update asynchronously with a success flag.
 */
using System.Threading.Tasks;
using Scope.Core.NetworkServices;

namespace Scope.Core
{
  public interface IUserServerConfiguration : IUserProxySettings, ITurnServerConfiguration, IMasterServerConfiguration, ICMSConfiguration, IService
  {
    IConfiguration ApplyUserOveridesToConfiguration(IConfiguration configuration);
    void ResetServerSettings();
    Task<bool> UpdateServerConfiguration(string privateServerUrl, string proxyAddress, string proxyUsername, string proxyPassword);
  }
}

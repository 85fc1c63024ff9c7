/*
 * Service exposing only parameterless Start and Stop methods.
 */
namespace Scope.Core.NetworkServices
{
  public interface IBoltSetupHelper : IService
  {
    void Start();
    void Stop();
  }
}

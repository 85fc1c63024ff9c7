/*
 * Service exposing system information through a single read-only property named Get.
 */
namespace Scope.Core
{
  public interface ISystemInformationProvider : IService
  {
    SystemInformation Get { get; }
  }
}

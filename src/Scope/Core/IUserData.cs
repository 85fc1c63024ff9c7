/*
 * Pairs a user from the web models with its license data.
 */
using Scope.WebModels;
using Newtonsoft.Json.Linq;

namespace Scope.Core
{
  public interface IUserData
  {
    IUser User { get; }
    Scope.ILicenseData LicenseData { get; }
  }
}

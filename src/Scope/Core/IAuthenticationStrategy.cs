/*
 * A strategy object that performs one authentication attempt and returns its result.
 */
using System.Threading.Tasks;

namespace Scope.Core
{
    public interface IAuthenticationStrategy
    {
        Task<AuthenticationResult> Authenticate();
    }
}

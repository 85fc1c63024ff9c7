using Scope.Core;

namespace Scope.WebModels
{
    /// <summary>
    /// A user whose company list starts with a single company named Local.
    /// </summary>
    public class ServerlessUser : User
    {
        public ServerlessUser()
        {
            Companies.Add(new Company("Local"));
        }
    }
}

using System;

namespace Scope.Core
{
    /// <summary>
    /// A unique identifier of the installation
    /// </summary>
    /// <remarks>This is the "app" part of whatever the app instance uses to identify
    /// itself with CMS. The other part being the user that is authenticated against CMS. The exception
    /// here are guests (maybe), who are authenticated via a token, so the 'user' is part of the token
    /// (or something).</remarks>
    public interface IInstallationIdentifier
    {
        /// <summary>
        /// Stays the same for the installation and is sent along with the signed-in user.
        /// </summary>
        Guid Guid { get; }
    }
}

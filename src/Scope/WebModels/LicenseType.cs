using System;

namespace Scope.WebModels
{
    
    /// <summary>
    /// Bit flags: a user may hold several kinds, and the composite values below group them. Bit 0
    /// is never used.
    /// </summary>
    [Flags]
    public enum LicenseType : uint
    {
        None                        = 0, // This is the default value. It should never be assiciated with a value in the database.
        Invalid                     = 1 << 1,
        Worklink_Analyst            = 1 << 2,
        Worklink_Viewer             = 1 << 3, // This is a viewer license, which allows people to view scenarios only.
        Worklink_Author             = 1 << 4, // This is an author license, which allows people to view and edit scenarios.
        RemoteAR_Analyst            = 1 << 5,
        RemoteAR_Guest              = 1 << 6,
        RemoteAR_Tech               = 1 << 7,
        RemoteAR_TechPlus           = 1 << 8,
        RemoteAR_Expert             = 1 << 9,
        RemoteAR_Public             = 1 << 10,
        /// <summary>
        /// Test grouped values with a bitwise AND, not equality, since a single license matches
        /// just one bit of the group.
        /// </summary>
        WorkLink = Worklink_Viewer | Worklink_Author | RemoteAR_Public,
        RemoteAR = RemoteAR_Guest | RemoteAR_Tech | RemoteAR_TechPlus | RemoteAR_Expert,
        /// <summary>
        /// Analyst licenses of both products count for the web portal.
        /// </summary>
        WebPortal_License = Worklink_Analyst | RemoteAR_Analyst,
    }
}

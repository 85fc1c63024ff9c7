/*
 * Maps each SessionTypes value to the fixed string the CMS endpoint expects, throwing for any
 * value the switch does not list.
 */
using System;

namespace Scope.Core
{
    public static class SessionTypesExtensions
    {
        /// <summary>
        /// Converts the session creation type into a value that we use on the CMS Endpoint
        /// </summary>
        public static string ToCMSEndpointString(this SessionTypes sessionType)
        {
            switch (sessionType)
            {
                case SessionTypes.Persistent:
                    return "persistent_session";
                case SessionTypes.Passive:
                    return "passive_session";
                case SessionTypes.Demo:
                    return "demo_session";
                case SessionTypes.PersistentPerUser:
                    return "persistent_per_user";
                case SessionTypes.Local:
                    return "local_session";
                case SessionTypes.None:
                    return "no_session";
                // Cached sends the same string as None, so the endpoint cannot tell these two
                // session types apart.
                case SessionTypes.Cached:
                    return "no_session";
                // A SessionTypes value without a case throws NotImplementedException rather than
                // sending a fallback string.
                default:
                    throw new NotImplementedException();
            }
        }
    }
}

/*
 * Wraps a permalink string with value equality and hashing on that string, and is serialized
 * through the JSON converter as the string itself.
 */
using System;

using Newtonsoft.Json;

namespace Scope.Core
{ 
    [JsonConverter(typeof(UserPermaLinkJSONConverter))]
    public class UserPermaLink
    {
        private const string LocalUserSuffix = "_local";

        /// <summary>
        /// Trimmed from both ends of the email only, never from inside it.
        /// </summary>
        private static readonly char[] CharactersToTrim = { ' ', '@', '.' };

        private readonly string permaLink;

        public static UserPermaLink GenerateLocalUserPermalink(string email)
        {
            string preamble = email.Trim(CharactersToTrim);
            return new UserPermaLink(preamble + LocalUserSuffix);
        }

        public UserPermaLink(string permaLink)
        {
            this.permaLink = permaLink;
        }

        public override string ToString()
        {
            return permaLink;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is UserPermaLink other))
            {
                return false;
            }
            // Compares the stored strings ordinally; a link built from null throws
            // NullReferenceException here and in GetHashCode.
            return other.permaLink.Equals(permaLink);
        }

        public override int GetHashCode()
        {
            return permaLink.GetHashCode();
        }
    }
}

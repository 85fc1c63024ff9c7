/*
 * Data models for a GraphQL create-public-user reply, mapped by Newtonsoft.Json attributes.
 * CreatePublicUserData wraps the createPublicUser field, whose CreatePublicUser object carries a
 * token plus the shared __typename and error list from GraphQLResponse.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Scope.WebModels.CreatePublicUser
{
    public class GraphQLResponse
    {
        [JsonPropertyAttribute("__typename")]
        public string Typename { get; set; }
        [JsonPropertyAttribute("errors")]
        public List<Error> Errors { get; set; } = new List<Error>();
    }
    public class CreatePublicUser: GraphQLResponse
    {
        [JsonPropertyAttribute("token")]
        public string Token { get; set; }

    }


    public class Error
    {
        [JsonPropertyAttribute("fullMessage")]
        public string FullMessage { get; set; }

        [JsonPropertyAttribute("message")]
        public string Message { get; set; }

        /// <summary>
        /// Segments of the path from the error's JSON "path" array.
        /// </summary>
        [JsonPropertyAttribute("path")]
        public List<string> Path { get; set; }

        [JsonPropertyAttribute("type")]
        public string Type { get; set; }

        [JsonPropertyAttribute("__typename")]
        public string Typename { get; set; }
    }

    public class CreatePublicUserData
    {
        [JsonPropertyAttribute("createPublicUser")]
        public CreatePublicUser CreatePublicUser { get; set; }
    }
}

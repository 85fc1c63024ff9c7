using System.Net.Http;

namespace Scope.Requests
{
    /// <summary>
    /// Hands out HTTP clients. Every call returns a new client, because each Request sets its
    /// timeout and disposes it after its call; name says which part of the app asks for it.
    /// </summary>
    public static class UnityHttpClient
    {
        public static HttpClient Get(string name)
        {
            return new HttpClient();
        }
    }
}

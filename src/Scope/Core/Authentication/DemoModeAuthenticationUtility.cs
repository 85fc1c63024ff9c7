using System;

namespace Scope.Core.Authentication
{
    public static class DemoModeAuthenticationUtility
    {
        //IMPORTANT: If these values are changed the backend team MUST be informed
        private const string DEMO_AUTH_TOKEN_PRODUCTION = "<DEMO_AUTH_TOKEN_PRODUCTION>";
        private const string DEMO_AUTH_TOKEN_STAGING = "<DEMO_AUTH_TOKEN_STAGING>";

        private static readonly Uri URI_PRODUCTION = new Uri("https://cms.example");
        private static readonly Uri URI_STAGING = new Uri("https://s.v2.example");

        /// <summary>
        /// Returns the demo mode authentication token that belongs to the backend currently in use.
        /// A custom API URL that is neither the production nor the staging backend gets no token.
        /// </summary>
        public static string GetAuthToken()
        {
            switch (GetAPIMode())
            {
                case Endpoints.APIMode.PRODUCTION:
                    return DEMO_AUTH_TOKEN_PRODUCTION;

                case Endpoints.APIMode.STAGING:
                    return DEMO_AUTH_TOKEN_STAGING;

                case Endpoints.APIMode.CUSTOM_API_URL:
                    return string.Empty;
            }
            // Modes without a case fall back to the production token.
            return DEMO_AUTH_TOKEN_PRODUCTION;
        }

        /// <summary>
        /// Returns true in the same cases where GetAuthToken returns a backend token rather than an
        /// empty string.
        /// </summary>
        public static bool CanUseAuthToken()
        {
            switch (GetAPIMode())
            {
                case Endpoints.APIMode.PRODUCTION:
                case Endpoints.APIMode.STAGING:
                    return true;

                case Endpoints.APIMode.CUSTOM_API_URL:
                    return false;
            }
            return true;
        }

        private static Endpoints.APIMode GetAPIMode()
        {
            var currentMode = Endpoints.MODE;
            if (currentMode == Endpoints.APIMode.CUSTOM_API_URL)
            {
                // A null, relative or malformed custom URL throws here instead of falling back.
                var uri = new Uri(Endpoints.CUSTOM_API_URL);

                // Only the host is compared. For example, a different scheme, port or path on the
                // production host still counts as production.
                if (uri.Host == URI_PRODUCTION.Host)
                {
                    currentMode = Endpoints.APIMode.PRODUCTION;
                }
                else if (uri.Host == URI_STAGING.Host)
                {
                    currentMode = Endpoints.APIMode.STAGING;
                }
            }
            return currentMode;
        }
    }
}

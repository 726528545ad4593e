/*
 * Wraps the common API client and adds a constructor with local-development defaults.
 */
using Obvino.Common.Client.Api;

namespace Zenvafen.Client.Api
{
    public class ZenvafenApiClient : CommonApiClient
    {
        /// <summary>
        /// Uses a fixed local base URL and passes no app name or cookie provider.
        /// </summary>
        public ZenvafenApiClient() : this("https://localhost:7052/api/", null, null)
        {
        }

        public ZenvafenApiClient(string? baseUrl, string? appName, Obvino.Common.Client.Cookie.ICookieProvider? cookieProvider) : base(baseUrl, appName, cookieProvider)
        {
        }
    }
}

/*
 * Both constructors forward straight to the common API client base class and add no state or
 * behavior of their own.
 */
using Obvino.Common.Client.Api;
using Obvino.Common.Client.Cookie;

namespace Zenvafen.Client.Api;

public class ZenvafenApiClient : CommonApiClient
{
    public ZenvafenApiClient() :  base()
    {
        
    }

    /// <summary>
    /// All three arguments go to the base constructor unchanged.
    /// </summary>
    public ZenvafenApiClient(string? baseUrl, string appName, ICookieProvider? cookieProvider) : base(baseUrl, appName, cookieProvider)
    {
        
    }
}

/*
 * Keeps one cookie string per host in a dictionary, with keys lowercased and trimmed and a null
 * host mapped to the empty key.
 */
using System.Collections.Generic;

namespace Obvino.Common.Client.Cookie;

public class MemoryCookieProvider : ICookieProvider
{
    public string GetHost(string host)
    {
        return host?.ToLower()?.Trim() ?? string.Empty;
    }

    public string GetCookie(string host)
    {
        var actualHost = GetHost(host);

        if (!_cookies.ContainsKey(actualHost))
        {
            return null;
        }

        return _cookies[actualHost];
    }

    public void SetCookie(string host, string cookie)
    {
        var actualHost = GetHost(host);

        // Setting null stores an empty string, so GetCookie returns null only for a host that was
        // never set.
        _cookies[actualHost] = cookie ?? string.Empty;
    }

    private Dictionary<string, string> _cookies = new Dictionary<string, string>();
}

/*
 * Keeps cookies in memory per host. Hosts are lowercased and trimmed, so ' Api.Host ' and
 * 'api.host' share one entry, and a null host becomes the empty key.
 */
using System;
using System.Collections.Generic;

namespace Obvino.Client.Core
{
    public class MemoryCookieProvider : ICookieProvider
    {
        Dictionary<string,string> _cookies = new Dictionary<string, string>();

        public string GetHost(string host)
        {
            return host?.ToLower()?.Trim() ?? string.Empty;
        }
        public string GetCookie(string host)
        {
            var realHost = GetHost(host);
            if (!_cookies.ContainsKey(realHost))
            {
                return null;
            }
            return _cookies[realHost];
        }

        public void SetCookie(string host, string cookie)
        {
            var realHost = GetHost(host);
            // Null is stored as an empty string, so GetCookie then returns empty rather than null.
            _cookies[realHost] = cookie ?? string.Empty;
        }
    }
}

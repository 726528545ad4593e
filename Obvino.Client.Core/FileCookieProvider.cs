using System.IO;

namespace Obvino.Client.Core
{
    /// <summary>
    /// Stores one cookie per host in files, with an in-memory cache in front of them.
    /// </summary>
    public class FileCookieProvider : ICookieProvider
    {
        string _cookieFolder;
        MemoryCookieProvider _cache;

        public FileCookieProvider(string cookieFolder)
        {
            _cookieFolder = cookieFolder;
            _cache = new MemoryCookieProvider();
        }

        string GetHost(string host)
        {
            return _cache.GetHost(host);
        }

        string GetCookieFile(string host)
        {
            // The file name uses the lower-cased, trimmed host, so hosts that differ only in case
            // or surrounding spaces share one file.
            return Path.Combine(_cookieFolder, "_cookie_instance_idt_" + GetHost(host));
        }

        public string GetCookie(string host)
        {
            var value =  _cache.GetCookie(host);
            if(value == null)
            {
                var file = GetCookieFile(host);
                if (File.Exists(file))
                {
                    // A value read from disk is cached, so each host's file is read at most once
                    // per instance.
                    value = File.ReadAllText(file) ?? string.Empty;
                    _cache.SetCookie(host, value);
                }
            }

            return value;
        }

        public void SetCookie(string host, string cookie)
        {
            // Null and empty count as the same value, so clearing a cookie that is already empty
            // writes no file. The current value is read through the file on a cache miss.
            var currentCookie = GetCookie(host) ?? string.Empty;
            var newCookie = cookie ?? string.Empty;
            if (currentCookie != newCookie)
            {
                _cache.SetCookie(host, cookie);
                // The file holds the raw cookie text; GetCookie reads it back on a cache miss, so
                // a cookie outlives the process.
                File.WriteAllText(GetCookieFile(host), cookie);
            }
        }

        
    }
}

using System.IO;

namespace Obvino.Common.Client.Cookie;

/// <summary>
/// Keeps one cookie file per normalized host in the given folder, with an in-memory cache in front
/// of the files.
/// </summary>
public class FileCookieProvider : ICookieProvider
{
    private string _cookieFolder;

    private MemoryCookieProvider _cache;

    public FileCookieProvider(string cookieFolder)
    {
        _cookieFolder = cookieFolder;
        _cache = new MemoryCookieProvider();
    }

    private string GetHost(string host)
    {
        return _cache.GetHost(host);
    }

    private string GetCookieFile(string host)
    {
        // The host is lowercased and trimmed first, so "Api.Host " and "api.host" share one file.
        return Path.Combine(_cookieFolder, $"_cookie_instance_idt_{GetHost(host)}");
    }

    public string GetCookie(string host)
    {
        // A cached empty string counts as a hit, so the file is read at most once per host.
        var cookie = _cache.GetCookie(host);

        if (cookie == null)
        {
            var pathfile = GetCookieFile(host);

            if (File.Exists(pathfile))
            {
                cookie = File.ReadAllText(pathfile) ?? string.Empty;

                _cache.SetCookie(host, cookie);
            }
        }

        return cookie;
    }

    public void SetCookie(string host, string cookie)
    {
        var existing = GetCookie(host) ?? string.Empty;
        // Null and empty are treated as equal, so clearing an absent cookie writes no file; an
        // unchanged value is not rewritten. The current value is read through the file on a cache miss.
        if (existing != (cookie ?? string.Empty))
        {
            _cache.SetCookie(host, cookie);
            File.WriteAllText(GetCookieFile(host), cookie);
        }
    }
}

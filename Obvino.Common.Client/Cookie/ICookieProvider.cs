/*
 * Per-host cookie store; SetCookie replaces the one string kept for a host.
 */
namespace Obvino.Common.Client.Cookie;

public interface ICookieProvider
{
    string GetCookie(string host);

    void SetCookie(string host, string cookie);
}

/*
 * Declares the per-host cookie lookup and store used by ApiClient requests.
 */
namespace Obvino.Client.Core
{
    public interface ICookieProvider
    {
        string GetCookie(string host);
        void SetCookie(string host, string cookie);
    }
}

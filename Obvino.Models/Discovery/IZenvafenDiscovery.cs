/*
 * Counterpart to the discovery lookups that returns a domain's Zenvafen configuration, plus a
 * lookup of a service URI by name.
 */
using System.Threading.Tasks;
using Obvino.Models.Http;

namespace Obvino.Models.Discovery
{
    public interface IZenvafenDiscovery
    {
        Task<HttpResponseModel<ZenvafenDiscoveryResponse>> GetDomainZenvafenConfigurationAsync(string domain);
        Task<HttpResponseModel<StringResponse>> GetServiceUriAsync(string domain, string serviceName);
    }
}

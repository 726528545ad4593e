/*
 * Asynchronous lookups of a domain's configuration and of a named service's URI, each wrapped in a
 * response that carries a status.
 */
using System.Threading.Tasks;
using Obvino.Models.Http;

namespace Obvino.Models.Discovery
{
    public interface IDiscovery
    {
        Task<HttpResponseModel<DiscoveryResponse>> GetDomainConfigurationAsync(string domain);
        Task<HttpResponseModel<StringResponse>> GetServiceUriAsync(string domain, string serviceName);
    }
}

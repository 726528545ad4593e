/*
 * Declares asynchronous lookups of a domain's configuration and of a named service's URI, both
 * returned in HTTP response models.
 */
using System.Threading.Tasks;
using Obvino.Models.Http;

namespace Zenvafen.Shared.Discovery
{
    public interface IZenvafenDiscovery
    {
        Task<HttpResponseModel<ZenvafenDiscoveryResponse>> GetDomainZenvafenConfigurationAsync(string domain);

        Task<HttpResponseModel<StringResponse>> GetServiceUriAsync(string domain, string serviceName);
    }
}

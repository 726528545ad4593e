/*
 * Finds a domain's service URI by fetching a plain-text configuration document over HTTP.
 * GetServiceUriAsync asks GetDomainZenvafenConfigurationAsync, which returns a cached success for
 * the domain or calls DiscoverDomainConfigurationAsync. Discovery tries the "zenvafen."-prefixed
 * host first, then the bare domain, each through FetchDomainConfigurationAsync. Only successful
 * results enter the shared cache, so a failed domain is tried again on the next call.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Obvino.Common.Client.Api;
using Obvino.Models.Http;
using Zenvafen.Shared.Discovery;
using Zenvafen.Proto.Discovery;

namespace Zenvafen.Discovery.Client {
    public class DiscoveryClient : CommonContext, IZenvafenDiscovery {
        /// <summary>
        /// Callers using this static instance share one cache.
        /// </summary>
        public static DiscoveryClient Instance = new DiscoveryClient();

        private readonly ConcurrentDictionary<string, HttpResponseModel<ZenvafenDiscoveryResponse>> cache;

        public DiscoveryClient () {
            cache = new ConcurrentDictionary<string, HttpResponseModel<ZenvafenDiscoveryResponse>> ();
        }

        public async Task<HttpResponseModel<StringResponse>> GetServiceUriAsync(string domain, string serviceName) {
             var res = await GetDomainZenvafenConfigurationAsync(domain);
             if (!res.IsSuccess()) {
                 return ErrorResponse<StringResponse>(res);
             }
             // If the configuration is null, null is passed on as the string value rather than
             // producing an error.
             return SuccessResponse<StringResponse>(GetStringResponse(res.Data.ZenvafenConfiguration?.BlindServiceUri));
        }

        public async Task<HttpResponseModel<ZenvafenDiscoveryResponse>> GetDomainZenvafenConfigurationAsync(string domain) {
            // Cached entries are never removed or expired here, so a domain's URI stays fixed for
            // the life of the instance.
            if (cache.ContainsKey(domain)) {
                return cache[domain];
            }
            var configResponse = await DiscoverDomainConfigurationAsync(domain);
            if (configResponse.IsSuccess()) cache [domain] = configResponse;
            return configResponse;
        }

        public async Task<HttpResponseModel<ZenvafenDiscoveryResponse>> DiscoverDomainConfigurationAsync(string domain) {
            var res1 = await FetchDomainConfigurationAsync(domain, "zenvafen." + domain);
            if (res1.IsSuccess()) {
                return res1;
            }
            // The lookup might have returned an A record. Let's try it before failing.
            var res2 = await FetchDomainConfigurationAsync(domain, domain);
            if (res2.IsSuccess()) {
                return res2;
            } else {
                // The exceptions from both attempts are dropped; the caller sees only this
                // message.
                return ErrorResponse<ZenvafenDiscoveryResponse>($"Cannot discover ZENVAFEN configuration for domain='{domain}'. Please see _here_ on how to configure your domain to support ZENVAFEN protocol.");
            }
        }

        public async Task<HttpResponseModel<ZenvafenDiscoveryResponse>> FetchDomainConfigurationAsync(string domain, string host) {
            var httpClient = new HttpClient ();
            // The timeout applies to each attempt, so a failed discovery can spend about six
            // seconds waiting on HTTP across its two hosts.
            httpClient.Timeout = TimeSpan.FromSeconds (3);
            var res = SuccessResponse<ZenvafenDiscoveryResponse> ();
            res.Data.Domain = domain; // just happen to be the same
            var url = $"http://{host}/.well-known/zenvafen-configuration";
            await LogDnsInfoAsync (host);
            HttpResponseMessage response = null;
            try {
                response = await httpClient.GetAsync (url);
                // A non-2xx status throws here and becomes an error response in the catch.
                response.EnsureSuccessStatusCode ();
            } catch (Exception ex) {
                return ErrorResponse<ZenvafenDiscoveryResponse> (ex);
            }
            // The whole body, untrimmed, becomes both the blind and the tunnel URI.
            var serviceUri = await response.Content.ReadAsStringAsync ();
            res.Data.ZenvafenConfiguration = new ZenvafenConfiguration ();
            res.Data.ZenvafenConfiguration.BlindServiceUri = serviceUri;
            res.Data.ZenvafenConfiguration.TunnelServiceUri = serviceUri;
            res.Data.ZenvafenConfiguration.Domain = domain;
            return res;
        }

        public async Task LogDnsInfoAsync (string host) {
            // Skips the lookup when running as WebAssembly.
            if (RuntimeInformation.IsOSPlatform (OSPlatform.Create ("WEBASSEMBLY"))) {
                return;
            }
            try {
                // The returned addresses are discarded, and no failure here affects the fetch.
                await Dns.GetHostAddressesAsync (host);
            } catch (Exception) { } // Shouldn't fail at all (virtually)
        }
    }
}

using Obvino.Shared.Core;
using Obvino.Shared.Core.Api;
using Obvino.Models.Http;
using Obvino.Models.Discovery;
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Obvino.Models;
using System.Net;

namespace Obvino.Discovery.Client {
    public class DiscoveryClient : ApiClientBase, IDiscovery {

        /// <summary>
        /// A shared instance lets callers share one per-domain cache.
        /// </summary>
        public static DiscoveryClient Instance = new DiscoveryClient();

        private readonly ConcurrentDictionary<string, HttpResponseModel<DiscoveryResponse>> cache;

        /// implementation

        public DiscoveryClient() {

            // init local cache
            cache = new ConcurrentDictionary<string, HttpResponseModel<DiscoveryResponse>>();
        }

        // returns URI of service specified by service name
        public async Task<HttpResponseModel<StringResponse>> GetServiceUriAsync(string domain, string serviceName) {

            // get domain configuration
            var domainConfig = await GetDomainConfigurationAsync(domain);
            if (!domainConfig.IsSuccess()) {
                return ErrorResponse<StringResponse>(domainConfig);
            }
            // When the configuration is null, a null value is wrapped and still returned as a
            // success.
            var uri = GetStringResponse(domainConfig.Data.ObvinoConfiguration?.GetServiceUri(serviceName));
            return SuccessResponse(uri);
        }

        // get the domain configuration from the local cache, or
        // otherwise discover the domain configuration and cache it
        public async Task<HttpResponseModel<DiscoveryResponse>> GetDomainConfigurationAsync(string domain) {

            // step 1: check local cache
            if (cache.ContainsKey(domain) ) {
                // Only successes are cached, so a domain that failed is discovered again next time.
                return cache[domain];
            }

            // step 2: discover service details
            var response = await DiscoverDomainConfigurationAsync(domain);

            // step 3: update local cache
            if (response.IsSuccess()) cache[domain] = response;

            // return
            return response;
        }

        // discover the location of the service API
        // via 'obvino.{domain}' (attempt 1) or '{domain}' (attempt 2)
        public async Task<HttpResponseModel<DiscoveryResponse>> DiscoverDomainConfigurationAsync(string domain) {

            // we will figure out the service URI in up to 2 steps:
            // step 1: attempt connection via HTTPS to 'obvino.{domain}'
            var response1 = await FetchDomainConfigurationAsync(domain, $"obvino.{domain}");
            if (response1.IsSuccess()) {
                return response1;
            }

            // step 2: attempt connection via HTTPS to '{domain}'
            var response2 = await FetchDomainConfigurationAsync(domain, domain);
            // The dedicated subdomain takes precedence, so a domain that serves a valid file on
            // both hosts always resolves from 'obvino.{domain}'.
            if (response2.IsSuccess()) {
                return response2;
            }

            // no luck - return response w/ error
            return ErrorResponse<DiscoveryResponse>($"Cannot discover OBVINO configuration for domain='{domain}'. Please visit DEVELOPER.EXAMPLE to learn more on how to configure your domain to support OBVINO protocol. Possible issues are '{response1.Message}' or '{response2.Message}'.");
        }

        // attempt access to a ".well-known" file on the host via HTTPS
        public async Task<HttpResponseModel<DiscoveryResponse>> FetchDomainConfigurationAsync(string domain, string host) {

            var httpClient = new HttpClient();
            // Each host attempt gets at most 3 seconds, so a discovery that fails on both hosts
            // takes about 6 seconds plus the DNS lookups.
            httpClient.Timeout = TimeSpan.FromSeconds(3);

            // optimistic response value
            var res = SuccessResponse<DiscoveryResponse>();
            res.Data.Domain = domain;

            string url = $"https://{host}/.well-known/obvino-configuration";

            await LogDnsInfoAsync(host);

            HttpResponseMessage httpResponse;
            try {
                httpResponse = await httpClient.GetAsync(url);
                httpResponse.EnsureSuccessStatusCode();
            }
            catch (Exception e) {
                    // Network failures, timeouts and non-2xx status codes all end up here, so the
                    // caller falls back to the next host instead of seeing an exception.
                    return ErrorResponse<DiscoveryResponse>(e);
            }

            var strResponse = await httpResponse.Content.ReadAsStringAsync();

            if (!string.IsNullOrWhiteSpace(strResponse)) {
                string errorMessage;
                // The signature is checked against the domain being discovered, not the host that
                // served the file, so a file served by 'obvino.{domain}' must verify for
                // '{domain}'.
                res.Data.ObvinoConfiguration = CryptoUtils.VerifyObvinoConfiguration(strResponse, domain, out errorMessage);
                // The configuration is assigned before the error message is checked, but it is
                // only returned to the caller when the message is blank.
                if (string.IsNullOrWhiteSpace(errorMessage)) {
                    // success
                    return res;
                }
                // error response with debug message
                return ErrorResponse<DiscoveryResponse>(errorMessage);
            }

            return ErrorResponse<DiscoveryResponse>("Received an empty obvino configuration - this domain may be misconfigured");
        }

        public async Task LogDnsInfoAsync(string host) {

            // WebAssembly has no DNS resolver to call, so the lookup is skipped there and the
            // method returns without doing anything.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Create("WEBASSEMBLY"))) {
                return;
            }

            try {
                await Dns.GetHostAddressesAsync(host);
            }
            catch (Exception) {
            }
        }
    }
}

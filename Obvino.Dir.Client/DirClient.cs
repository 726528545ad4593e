/*
 * Fetches certificates from a per-domain directory API. Each request method first resolves the
 * target server through DiscoverBaseUrlAsync for the domain's "dir_api" service. It then stores
 * that address in BaseUrl and posts a request to it. Both methods overwrite the instance's AppName
 * and BaseUrl, so these hold the values of the latest call. Failures from discovery or the POST
 * are passed back as error responses.
 */
using Obvino.Client.Core;
using Obvino.Dir.Models;
using Obvino.Models.Http;
using Obvino.Proto.Crypto;
using Obvino.Shared.Core;
using System.Threading.Tasks;

namespace Obvino.Dir.Client
{
    public class DirClient : ApiClient
    {
        /// <summary>
        /// No base URL is given; the request methods set BaseUrl from discovery before posting.
        /// </summary>
        public DirClient(ICookieProvider cookieProvider) : base(null, cookieProvider) { }
        public DirClient(string baseUrl, string appName, ICookieProvider cookieProvider) : base(baseUrl, cookieProvider)
        {
            AppName = appName;
        }
        public override string DefaultPort()
        {
            return "5002";
        }

        public async Task<HttpResponseModel<Certificate>> GetAppUserCertificateAsync(string fullUserName, string appName, string keyName)
        {
            // Only the domain part of the full user name is used, to choose which directory server
            // to query.
            SharedUtils.ParseFullUserName(fullUserName, out _, out string domain);
            var request = new GetAppUserCertificateRequest();
            AppName = appName;
            request.AppName = appName;
            request.UserName = fullUserName;
            request.KeyName = keyName;
            var getUrlResponse = await DiscoverBaseUrlAsync(domain, "dir_api");
            if (!getUrlResponse.IsSuccess())
            {
                return ErrorResponse<Certificate>(getUrlResponse);
            }
            BaseUrl = getUrlResponse.Data.StringValue;
            var response = await HttpPostAsync<GetAppUserCertificateResponse>("api/Dir/GetAppUserCertificate", request);
            if (response.IsSuccess())
            {
                // A null response body or a blank PEM string both lead to the "is empty" error
                // rather than a certificate.
                var certPem = response.Data?.AppUserCertificate;
                if(!string.IsNullOrWhiteSpace(certPem))
                {
                    return SuccessResponse(Certificate.Create(certPem));
                }
                else
                {
                    return ErrorResponse<Certificate>("GetAppUserCertificate is empty");
                }
            }
            else
            {
                return ErrorResponse<Certificate>(response);
            }
        }

        public async Task<HttpResponseModel<AppServerCertificates>> GetAppServerCertificatesAsync(string domain, string appName)
        {
            var request = new GetAppServerCertificatesRequest();
            AppName = appName;
            request.AppName = appName;
            request.Domain = domain;
            var getUrlResponse = await DiscoverBaseUrlAsync(domain, "dir_api");
            if (!getUrlResponse.IsSuccess())
            {
                return ErrorResponse<AppServerCertificates>(getUrlResponse);
            }
            BaseUrl = getUrlResponse.Data.StringValue;
            var response = await HttpPostAsync<GetAppServerCertificatesResponse>("api/Dir/GetAppServerCertificates", request);
            if(!response.IsSuccess())
            {
                return ErrorResponse<AppServerCertificates>(response);
            }
            // The result holds exactly two certificates, keyed by the read and sign prefixes;
            // their PEM values are not checked for emptiness before Certificate.Create.
            var result = new AppServerCertificates();
            result.Certificates = new System.Collections.Generic.Dictionary<string, Certificate>();
            result.Certificates.Add("s2s.message_read.", Certificate.Create(response.Data?.ServerReadCertificate));
            result.Certificates.Add("s2s.message_sign.", Certificate.Create(response.Data?.ServerSignCertificate));
            return SuccessResponse(result);
        }
    }
}

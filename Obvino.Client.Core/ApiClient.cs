/*
 * Sends HTTP requests for client code: it resolves a service base URL, appends a relative path,
 * attaches the stored cookie for the target host, gets or posts JSON, saves the first returned
 * cookie and deserializes a response envelope. The async variants turn any exception into an error
 * response, while HttpGet lets failures throw. HttpCommandAsync signs a command with
 * ServerAccessKey and posts it through HttpPostAsync, so that key must be set first. The
 * cancellation source is shared per instance, so CancelRequest reaches only the latest request.
 * DebounceHelper runs only the last call of a burst.
 */
using Newtonsoft.Json;
using Obvino.Discovery.Client;
using Obvino.Models.Http;
using Obvino.Proto;
using Obvino.Proto.BlindApi;
using Obvino.Proto.Crypto;
using Obvino.Shared.Core;
using Obvino.Shared.Core.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Obvino.Client.Core
{
    public class ApiClient : ApiClientBase
    {
        public string BaseUrl { get; set; }
        public string AppName { get; set; }
        public ICookieProvider CookieProvider { get; set; }
        public CertifiedKeyPair ServerAccessKey { get; set; }
        /// <summary>
        /// Rejects null and returns false, keeping any previous key; otherwise it replaces the key
        /// that HttpCommandAsync signs with.
        /// </summary>
        public bool TrySetServerAccessKey(CertifiedKeyPair newCKP)
        {
            if(newCKP == null)
            {
                return false;
            }

            ServerAccessKey = newCKP;
            return true;
        }
        /// <summary>
        /// Each ApiClient gets its own HttpClient with a 10-second timeout. A client passed to a
        /// request method replaces it for that call only, and that client does not get this
        /// timeout.
        /// </summary>
        protected readonly HttpClient httpClient = CreateHttpClient();
        private static HttpClient CreateHttpClient()
        {
            var client = new HttpClient();
            client.Timeout = TimeSpan.FromSeconds(10);
            return client;
        }
        /// <summary>
        /// Static and shared by all instances. messaging_api and dir_api both map to 5002, and
        /// key_api has no entry, so DiscoverBaseUrl throws KeyNotFoundException for it or for any
        /// unknown name.
        /// </summary>
        public static Dictionary<string, string> ServicePortMap = InitServicePortMap();
        public static Dictionary<string, string> InitServicePortMap()
        {
            var dict = new Dictionary<string, string>(8);
            dict.Add("blind_api", "5000");
            dict.Add("mobile_api", "5001");
            dict.Add("messaging_api", "5002");
            dict.Add("dir_api", "5002");
            dict.Add("storage_api", "5003");
            return dict;
        }
        public ApiClient() { }
        public ApiClient(string baseUrl, ICookieProvider cookieProvider)
        {
            BaseUrl = baseUrl;
            CookieProvider = cookieProvider ?? new MemoryCookieProvider();
        }
        public virtual string DefaultBaseUrl()
        {
            var portValue = DefaultPort();
            if (!string.IsNullOrWhiteSpace(portValue))
            {
                portValue = ":" + portValue;
            }

            return $"{DefaultSchema()}://{DefaultDomain()}{portValue}/{DefaultPath()}";
        }
        public virtual string DefaultSchema() => "http";
        public virtual string DefaultDomain() => "lh.service.example";
        public virtual string DefaultPort() => string.Empty;
        public virtual string DefaultPath() => string.Empty;

        /// <summary>
        /// Builds the URL from the fixed port table with no lookup. It always uses http and always
        /// ends in '/', so relative paths can be appended to it directly as BaseUrl.
        /// </summary>
        public virtual string DiscoverBaseUrl(string domain, string service)
        {
            var port = ServicePortMap[service];
            return $"http://{domain}:{port}/";
        }

        /// <summary>
        /// Looks up the domain's configuration and picks the URI for the named service. A failed
        /// lookup is passed on as an error, and an unknown service name also becomes an error. A
        /// missing configuration leaves StringValue null in a response that is still returned.
        /// </summary>
        public virtual async Task<HttpResponseModel<StringResponse>> DiscoverBaseUrlAsync(string domain, string service)
        {
            var discoveryClient = DiscoveryClient.Instance;
            var disResp = await discoveryClient.GetDomainConfigurationAsync(domain);

            if (!disResp.IsSuccess())
            {
                return ErrorResponse<StringResponse>(disResp);
            }

            var resp = new HttpResponseModel<StringResponse>();

            resp.Data = new StringResponse();
            switch (service)
            {
                case "dir_api":
                    resp.Data.StringValue = disResp?.Data?.ObvinoConfiguration?.DirServiceUri;
                    break;

                case "messaging_api":
                    resp.Data.StringValue = disResp?.Data?.ObvinoConfiguration?.MessagingServiceUri;
                    break;

                case "blind_api":
                    resp.Data.StringValue = disResp?.Data?.ObvinoConfiguration?.BlindServiceUri;
                    break;

                case "mobile_api":
                    resp.Data.StringValue = disResp?.Data?.ObvinoConfiguration?.MobileServiceUri;
                    break;

                case "storage_api":
                    resp.Data.StringValue = disResp?.Data?.ObvinoConfiguration?.StorageServiceUri;
                    break;

                case "key_api":
                    resp.Data.StringValue = disResp?.Data?.ObvinoConfiguration?.KeyServiceUri;
                    break;

                default:
                    return ErrorResponse<StringResponse>($"Unsupported ServiceType '{service}'");

            }

            return resp;
        }
        /// <summary>
        /// Hook for subclasses; the base version ignores the login response and returns an empty
        /// string.
        /// </summary>
        public virtual string InitAfterLogin(BlindLoginResponse blr)
        {
	        return string.Empty;
        }

        /// <summary>
        /// Blocks on the send and on the read, and throws on a non-success status instead of
        /// returning an error. It returns only the envelope's Data. It never sets
        /// CancelTokenSource, so CancelRequest cannot stop it.
        /// </summary>
        public T HttpGet<T>(string url, HttpClient client=null) where T : BaseData
        {
	        var requestUri = BaseUrl + url;
	        var request = GetRequest(requestUri);
			var response = (client??httpClient).SendAsync(request).Result;
	        response.EnsureSuccessStatusCode();
			ResponseCookieSave(response, request.RequestUri.Host);
			return JsonConvert.DeserializeObject<HttpResponseModel<T>>(response.Content.ReadAsStringAsync().Result).Data;
        }

        public HttpRequestMessage GetRequest(string url)
		{
			var req = new HttpRequestMessage(HttpMethod.Get, url);
			RequestCookieAdd(req);
			return req;
        }
        /// <summary>
        /// Replaced by every request method except HttpGet. Only the most recent source can be
        /// cancelled, and an earlier request keeps running.
        /// </summary>
        private CancellationTokenSource CancelTokenSource;
        public async Task<HttpResponseModel<T>> HttpGetAsync<T>(string url, HttpClient client=null) where T : BaseData
        {
            var requestUri = BaseUrl + url;
            CancelTokenSource = new CancellationTokenSource();
            try
            {
                var request = GetRequest(requestUri);
                var response = await (client??httpClient).SendAsync(request, CancelTokenSource.Token);
                response.EnsureSuccessStatusCode();
                // The cookie is saved only after the status check passes, so a failed response
                // leaves the stored cookie unchanged.
                ResponseCookieSave(response, request.RequestUri.Host);
                return JsonConvert.DeserializeObject<HttpResponseModel<T>>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                return ErrorResponse<T>(ex.Message);
            }
        }

        public HttpResponseModel<T> HttpPost<T>(string url, object data=null, HttpClient client=null) where T : BaseData
        {
	        var serializeJsonData = JsonConvert.SerializeObject(data);
	        CancelTokenSource = new CancellationTokenSource();
	        try
	        {
		        var requestUri = BaseUrl + url;
		        var uri = new System.Uri(requestUri);
		        var content = new StringContent(serializeJsonData, Encoding.UTF8, "application/json");
		        RequestCookieAdd(content, uri.Host);
		        var response = (client??httpClient).PostAsync(requestUri, content, CancelTokenSource.Token).Result;
		        response.EnsureSuccessStatusCode();
		        ResponseCookieSave(response, uri.Host);
				return JsonConvert.DeserializeObject<HttpResponseModel<T>>(response.Content.ReadAsStringAsync().Result);
	        }
	        catch (Exception ex)
	        {
		        return ErrorResponse<T>(ex.Message);
	        }
		}


        /// <summary>
        /// Returns false if no request has started on this instance. Otherwise it cancels the
        /// latest source and returns true, even if that request has already finished.
        /// </summary>
        public bool CancelRequest()
		{
			if (CancelTokenSource == null) return false;
			if (!CancelTokenSource.Token.CanBeCanceled) return false;
			CancelTokenSource?.Cancel();
			return true;
		}

		/// <summary>
		/// Both overloads look up the cookie by host and add nothing when the provider returns
		/// null. This one takes the host separately because content carries no URI.
		/// </summary>
		public void RequestCookieAdd(HttpContent requestContent, string host)
		{
			var cookie = CookieProvider.GetCookie(host);
			if(cookie != null)
			{
				requestContent.Headers.Add("Cookie", cookie);
			}
		}
		public void RequestCookieAdd(HttpRequestMessage request)
		{
			var cookie = CookieProvider.GetCookie(request.RequestUri.Host);
			if (cookie != null)
			{
				request.Headers.Add("Cookie", cookie);
			}
		}
        /// <summary>
        /// Keeps only the first Set-Cookie value and only its name=value part. For example,
        /// sid=abc; Path=/; HttpOnly is stored as sid=abc for the host, replacing any earlier
        /// cookie.
        /// </summary>
        public void ResponseCookieSave(HttpResponseMessage response, string host)
		{
			if (response.Headers.Contains("Set-Cookie"))
			{
				var cookie = response.Headers.GetValues("Set-Cookie").ToList()[0].Split(';')[0];
				CookieProvider.SetCookie(host, cookie);
			}
		}

		public async Task<HttpResponseModel<T>> HttpPostAsync<T>(string url, object data = null, HttpClient client = null) where T : BaseData
		{
			var serializeJsonData = JsonConvert.SerializeObject(data);
            CancelTokenSource = new CancellationTokenSource();
            try
            {
                var requestUri = BaseUrl + url;
                var uri = new System.Uri(requestUri);
                var content = new StringContent(serializeJsonData, Encoding.UTF8, "application/json");
				RequestCookieAdd(content, uri.Host);

                var response = await (client??httpClient).PostAsync(requestUri, content, CancelTokenSource.Token);
                response.EnsureSuccessStatusCode();
				ResponseCookieSave(response, uri.Host);
				return JsonConvert.DeserializeObject<HttpResponseModel<T>>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                return ErrorResponse<T>(ex.Message);
            }
		}

		/// <summary>
		/// Derives the endpoint from the command; for example, ServiceName blind gives
		/// api/blind/RunCommand.
		/// </summary>
		public async Task<HttpResponseModel<TResp>> HttpCommandAsync<TReq, TResp>(TReq cmd, HttpClient client = null) where TReq : CommandBase
                                                                                                                    where TResp : BaseData, new()
	    {
		    var url = "api/" + cmd.ServiceName + "/RunCommand";

		    return await HttpCommandAsync<TReq, TResp>(url, cmd, client);
	    }

		public async Task<HttpResponseModel<TResp>> HttpCommandAsync<TReq, TResp>(string url, TReq cmd, HttpClient client = null) where TReq : CommandBase
																													where TResp : BaseData, new()
		{
            // The command is serialized with System.Text.Json, while the HTTP envelope uses
            // Newtonsoft.Json. Attributes of one library therefore do not affect the other.
            var protoCmd = Proto.Api.CommandRequest.Create(System.Text.Json.JsonSerializer.Serialize(cmd), cmd.CommandName, cmd.ServiceName);

            var request = new Obvino.Models.Http.CommandRequest();
            
			// ServerAccessKey must be set beforehand. The signed bytes, not the raw command, are
			// sent as a base64 string.
			var signedBytes = CryptoUtils.SignCertified(protoCmd, ServerAccessKey);
            request.CertSignedBytes = signedBytes.GetBase64String();

			var httpResp = await HttpPostAsync<CommandResponse>(url, request, client);
			if (!httpResp.IsSuccess())
				return ErrorResponse<TResp>(httpResp);

            // Status and Message are copied from the outer envelope, and the inner ResponseObject
            // JSON string becomes the typed Data.
            var resp = new HttpResponseModel<TResp>();
            resp.Status = httpResp.Status;
            resp.Message = httpResp.Message;
			var cmdJsonResp = httpResp.Data.ResponseObject;
            resp.Data = System.Text.Json.JsonSerializer.Deserialize<TResp>(cmdJsonResp);
            return resp;
        }

        /// <summary>
        /// Same flow as HttpGetAsync, but the envelope is ResponseModel, T need not derive from
        /// BaseData, and errors go through NpErrorResponse.
        /// </summary>
        public async Task<ResponseModel<T>> NpGetAsync<T>(string url, HttpClient client = null)
		{
			var requestUri = BaseUrl + url;
			CancelTokenSource = new CancellationTokenSource();
			try
			{
				var request = GetRequest(requestUri);
				var response = await (client??httpClient).SendAsync(request, CancelTokenSource.Token);
				response.EnsureSuccessStatusCode();
				ResponseCookieSave(response, request.RequestUri.Host);
				return JsonConvert.DeserializeObject<ResponseModel<T>>(await response.Content.ReadAsStringAsync());
			}
			catch (Exception ex)
			{
				return NpErrorResponse<T>(ex.Message);
			}
		}


		/// <summary>
		/// Same flow as HttpPostAsync, with the ResponseModel envelope and NpErrorResponse.
		/// </summary>
		public async Task<ResponseModel<T>> NpPostAsync<T>(string url, object data=null, HttpClient client=null)
		{
			var serializeJsonData = JsonConvert.SerializeObject(data);
			CancelTokenSource = new CancellationTokenSource();
			try
			{
				var requestUri = BaseUrl + url;
				var uri = new Uri(requestUri);
				var content = new StringContent(serializeJsonData, Encoding.UTF8, "application/json");
				RequestCookieAdd(content, uri.Host);

				var response = await (client??httpClient).PostAsync(requestUri, content, CancelTokenSource.Token);
				response.EnsureSuccessStatusCode();
				ResponseCookieSave(response, uri.Host);
				return JsonConvert.DeserializeObject<ResponseModel<T>>(await response.Content.ReadAsStringAsync());
			}
			catch (Exception ex)
			{
				return NpErrorResponse<T>(ex.Message);
			}
		}

	}

    /// <summary>
    /// Each call cancels the pending delay of the previous call, so only the last call in a burst
    /// runs. With 1000 ms, calls at 0 and 400 ms leave one run at 1400 ms.
    /// </summary>
    public class DebounceHelper
    {
        CancellationTokenSource debounceToken;

        public async Task DebounceAsync(Func<CancellationToken, Task> func, int milliseconds = 1000)
        {
            try
            {
                if (debounceToken != null) debounceToken.Cancel();
                debounceToken = new CancellationTokenSource();

                // A cancelled delay throws TaskCanceledException, which the catch below swallows,
                // so the superseded call just returns.
                await Task.Delay(milliseconds, debounceToken.Token);
                debounceToken.Token.ThrowIfCancellationRequested();

                await func(debounceToken.Token);
            }
            catch (TaskCanceledException) { }
        }
    }
}

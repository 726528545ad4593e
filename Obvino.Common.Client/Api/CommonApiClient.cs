/*
 * Wraps HttpClient for JSON calls to a server addressed as BaseUrl plus a relative path, carrying
 * one cookie per host through an ICookieProvider and, when ApiKey is set, an API-key cookie. Each
 * request method builds the URL, adds the Cookie header, sends, requires a success status, stores
 * the first Set-Cookie value for the request host and deserializes a response envelope. The async
 * methods and HttpPost turn any exception inside their try block into an error envelope via
 * ExplainException or NpExplainException. The synchronous HttpGet lets exceptions reach the caller
 * and returns only the Data part. Every request method except HttpGet replaces a shared
 * cancellation source, which CancelRequest cancels.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Obvino.Common.Client.Cookie;
using Obvino.Models.Http;
using Obvino.Proto;
using Newtonsoft.Json;

namespace Obvino.Common.Client.Api;

public class CommonApiClient : CommonContext
{
    public string BaseUrl { get; set; }

    public string AppName { get; set; }

    public string ApiKey { get; set; }

    public ICookieProvider CookieProvider { get; set; }

    public CommonApiClient()
    {
    }

    /// <summary>
    /// A null cookie provider is replaced with an in-memory one. The parameterless constructor
    /// leaves CookieProvider null, so every request stops in RequestCookieAdd with an
    /// ApplicationException until a provider is assigned.
    /// </summary>
    public CommonApiClient(string baseUrl, string appName, ICookieProvider cookieProvider)
    {
        BaseUrl = baseUrl;
        AppName = appName;
        CookieProvider = cookieProvider ?? new MemoryCookieProvider();
    }

    public virtual string DefaultBaseUrl()
    {
        var port = DefaultPort();

        if (!string.IsNullOrWhiteSpace(port))
        {
            port = $":{port}";
        }

        return $"{DefaultSchema()}://{DefaultDomain()}{port}/{DefaultPath()}";
    }

    public virtual string DefaultSchema()
    {
        return "http";
    }

    public virtual string DefaultDomain()
    {
        return "lh.tunnelservice.example";
    }

    public virtual string DefaultPort()
    {
        return string.Empty;
    }

    public virtual string DefaultPath()
    {
        return string.Empty;
    }

    /// <summary>
    /// On iOS and Mac Catalyst the platform default handler is used and handlerTimeout is ignored.
    /// Elsewhere a SocketsHttpHandler limits connection setup to handlerTimeout seconds.
    /// clientTimeout caps each whole request in both cases.
    /// </summary>
    public static HttpClient CreateCrossPlatformHttpClient(int handlerTimeout, int clientTimeout)
    {
        if (OperatingSystem.IsIOS() || OperatingSystem.IsMacCatalyst())
        {
            return new HttpClient(new HttpClientHandler()) { Timeout = TimeSpan.FromSeconds(clientTimeout) }; //use platform default
        }
        else
        {
            var client = new HttpClient(new SocketsHttpHandler() { ConnectTimeout = TimeSpan.FromSeconds(handlerTimeout) });
            client.Timeout = TimeSpan.FromSeconds(clientTimeout);
            return client;
        }
    }

    private static HttpClient CreateHttpClient()
    {
        return CreateCrossPlatformHttpClient(5, 10);
    }

    /// <summary>
    /// Each instance gets its own client with a 5 s connect limit and a 10 s request limit. A
    /// client passed to any request method is used instead of this one.
    /// </summary>
    protected readonly HttpClient httpClient = CreateHttpClient();

    /// <summary>
    /// Blocks on both the send and the read and catches nothing, so a non-success status raises
    /// HttpRequestException to the caller. It does not set the cancellation source, so
    /// CancelRequest cannot stop it.
    /// </summary>
    public T HttpGet<T>(string url, HttpClient client = null) where T : BaseData
    {
        string actualUrl = BaseUrl + url;

        var request = GetRequest(actualUrl);

        HttpResponseMessage response = (client ?? httpClient).SendAsync(request).Result;

        response.EnsureSuccessStatusCode();

        // The cookie is saved only after the status check, so a failed response never updates the
        // stored cookie.
        ResponseCookieSave(response, request.RequestUri.Host);

        HttpResponseModel<T> model = JsonConvert.DeserializeObject<HttpResponseModel<T>>(response.Content.ReadAsStringAsync().Result);

        return model.Data;
    }

    public HttpRequestMessage GetRequest(string url)
    {
        var request = new HttpRequestMessage(HttpMethod.Get, url);

        RequestCookieAdd(request);

        return request;
    }

    public async Task<HttpResponseModel<T>> HttpGetAsync<T>(string url, HttpClient client = null) where T : BaseData
    {
        string actualUrl = BaseUrl + url;

        // Replacing the shared source means CancelRequest reaches only the most recently started
        // request; the tokens of earlier requests stay live.
        CancelTokenSource = new CancellationTokenSource();

        try
        {
            var request = GetRequest(actualUrl);

            HttpResponseMessage response = await (client ?? httpClient).SendAsync(request, CancelTokenSource.Token);

            response.EnsureSuccessStatusCode();

            ResponseCookieSave(response, request.RequestUri.Host);

            return JsonConvert.DeserializeObject<HttpResponseModel<T>>(await response.Content.ReadAsStringAsync());
        }
        catch (Exception e)
        {
            return ExplainException<T>(e);
        }
    }

    public HttpResponseModel<T> HttpPost<T>(string url, object data = null, HttpClient client = null) where T : BaseData
    {
        // Serialization runs before the try block, so a serialization exception escapes instead of
        // becoming an error envelope.
        string postData = JsonConvert.SerializeObject(data);

        CancelTokenSource = new CancellationTokenSource();

        try
        {
            string actualUrl = BaseUrl + url;

            // Parsing the URI yields the host used both for the request cookie and for saving the
            // response cookie. A malformed BaseUrl plus url throws UriFormatException, which the
            // catch turns into an error envelope.
            var uri = new Uri(actualUrl);

            var content = new StringContent(postData, Encoding.UTF8, "application/json");

            RequestCookieAdd(content, uri.Host);

            HttpResponseMessage response = (client ?? httpClient).PostAsync(actualUrl, content, CancelTokenSource.Token).Result;

            response.EnsureSuccessStatusCode();

            ResponseCookieSave(response, uri.Host);

            return JsonConvert.DeserializeObject<HttpResponseModel<T>>(response.Content.ReadAsStringAsync().Result);
        }
        catch (Exception e)
        {
            return ExplainException<T>(e);
        }
    }

    /// <summary>
    /// Returns false if no request has set a source yet. Otherwise it cancels the latest source and
    /// returns true, even when that request has already finished.
    /// </summary>
    public bool CancelRequest()
    {
        if (CancelTokenSource == null)
        {
            return false;
        }

        if (!CancelTokenSource.Token.CanBeCanceled)
        {
            return false;
        }

        CancelTokenSource?.Cancel();

        return true;
    }

    private CancellationTokenSource CancelTokenSource { get; set; }

    /// <summary>
    /// The POST paths call this with their body content and the host parsed from the target URI. No
    /// header is added when BuildCookieHeader yields null.
    /// </summary>
    public void RequestCookieAdd(HttpContent requestContent, string host)
    {
        if (CookieProvider == null)
        {
            throw new ApplicationException("CookieProvider is null!");
        }

        var cookieVal = BuildCookieHeader(host);

        if (cookieVal != null)
        {
            requestContent.Headers.Add("Cookie", cookieVal);
        }
    }

    /// <summary>
    /// This is the GET counterpart. It reads the host from the request URI, so that URI must be
    /// absolute.
    /// </summary>
    public void RequestCookieAdd(HttpRequestMessage request)
    {
        if (CookieProvider == null)
        {
            throw new ApplicationException("CookieProvider is null!");
        }

        var cookieVal = BuildCookieHeader(request.RequestUri.Host);

        if (cookieVal != null)
        {
            request.Headers.Add("Cookie", cookieVal);
        }
    }

    /// <summary>
    /// Without an ApiKey the stored cookie is returned unchanged. It is null when nothing is stored
    /// for the host, and then the callers send no Cookie header.
    /// </summary>
    private string BuildCookieHeader(string host)
    {
        var cookieVal = CookieProvider.GetCookie(host);

        if (string.IsNullOrWhiteSpace(ApiKey))
        {
            return cookieVal;
        }

        var apiKeyCookie = $"zenvafen_tunnel_api_key={ApiKey}";

        // With an ApiKey, e.g. "sid=1" becomes "sid=1; zenvafen_tunnel_api_key=K", or just the key
        // cookie if none is stored.
        return string.IsNullOrWhiteSpace(cookieVal)
            ? apiKeyCookie
            : $"{cookieVal}; {apiKeyCookie}";
    }

    /// <summary>
    /// Only the first Set-Cookie value is kept, and only its name=value part: "sid=1; Path=/;
    /// HttpOnly" stores "sid=1", replacing any earlier cookie for that host.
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
        string postData = JsonConvert.SerializeObject(data);

        CancelTokenSource = new CancellationTokenSource();

        try
        {
            string actualUrl = BaseUrl + url;

            var uri = new Uri(actualUrl);

            var content = new StringContent(postData, Encoding.UTF8, "application/json");

            RequestCookieAdd(content, uri.Host);

            HttpResponseMessage response = await (client ?? httpClient).PostAsync(actualUrl, content, CancelTokenSource.Token);

            response.EnsureSuccessStatusCode();

            ResponseCookieSave(response, uri.Host);

            return JsonConvert.DeserializeObject<HttpResponseModel<T>>(await response.Content.ReadAsStringAsync());
        }
        catch (Exception e)
        {
            return ExplainException<T>(e);
        }
    }

    /// <summary>
    /// key words: json, httpjson, json poster, json client, json http client, http get json data, json posting header content type/ 
    /// </summary>
    public async Task<HttpResponseModel<T>> JsonPostAsync<T>(JsonSerializerOptions jsonOptions, string url, object data = null, HttpClient client = null) where T : BaseData
    {
        // Unlike the other methods, both the request and the response go through System.Text.Json
        // with the given options, so naming and case rules come from jsonOptions rather than
        // Newtonsoft defaults.
        string postData = System.Text.Json.JsonSerializer.Serialize(data, jsonOptions);

        CancelTokenSource = new CancellationTokenSource();

        try
        {
            string actualUrl = BaseUrl + url;

            var uri = new Uri(actualUrl);

            var content = new StringContent(postData, Encoding.UTF8, "application/json");

            RequestCookieAdd(content, uri.Host);

            HttpResponseMessage response = await (client ?? httpClient).PostAsync(actualUrl, content, CancelTokenSource.Token);

            response.EnsureSuccessStatusCode();

            ResponseCookieSave(response, uri.Host);

            return System.Text.Json.JsonSerializer.Deserialize<HttpResponseModel<T>>(await response.Content.ReadAsStringAsync(), jsonOptions);
        }
        catch (Exception e)
        {
            return ExplainException<T>(e);
        }
    }

    /// <summary>
    /// An inner TimeoutException whose message mentions a connection that could not be established
    /// gives a retry hint. Any other inner exception reports the inner message, and with no inner
    /// exception the outer message is reported. Every result names BaseUrl and has a null friendly
    /// message.
    /// </summary>
    public HttpResponseModel<T> ExplainException<T>(Exception e) where T : BaseData
    {
        if (e.InnerException != null)
        {
            if (e.InnerException is System.TimeoutException && e.InnerException.Message.Contains("connection could not be established"))
            {
                return ErrorResponse<T>($"Cannot connect to server at '{BaseUrl}'. Please try again later");
            }

            return ErrorResponse<T>($"Cannot connect to server at '{BaseUrl}'. The InnerException error is '{e.InnerException.Message}'");
        }

        return ErrorResponse<T>($"Cannot connect to server at '{BaseUrl}'. The error is '{e.Message}'");
    }

    /// <summary>
    /// Handles the same three cases as ExplainException but returns ResponseModel&lt;T&gt; without
    /// the BaseData constraint. Outside the connection-timeout case it returns the raw message
    /// without BaseUrl.
    /// </summary>
    public ResponseModel<T> NpExplainException<T>(Exception e)
    {
        if (e.InnerException != null)
        {
            if (e.InnerException is TimeoutException && e.InnerException.Message.Contains("connection could not be established"))
            {
                return NpErrorResponse<T>($"Cannot connect to server at '{BaseUrl}'. Please try again later");
            }

            return NpErrorResponse<T>(e.InnerException.Message);
        }

        return NpErrorResponse<T>(e.Message);
    }   

    /// <summary>
    /// Mirrors HttpGetAsync but deserializes into ResponseModel&lt;T&gt;, so T can be any type, for
    /// example string.
    /// </summary>
    public async Task<ResponseModel<T>> NpGetAsync<T>(string url, HttpClient client = null)
    {
        string actualUrl = BaseUrl + url;

        CancelTokenSource = new CancellationTokenSource();

        try
        {
            var request = GetRequest(actualUrl);

            HttpResponseMessage response = await (client ?? httpClient).SendAsync(request, CancelTokenSource.Token);

            response.EnsureSuccessStatusCode();

            ResponseCookieSave(response, request.RequestUri.Host);

            return JsonConvert.DeserializeObject<ResponseModel<T>>(await response.Content.ReadAsStringAsync());
        }
        catch (Exception e)
        {
            return NpExplainException<T>(e);
        }
    }

    /// <summary>
    /// Mirrors HttpPostAsync, with the same serialization-before-try order, but uses the
    /// ResponseModel&lt;T&gt; envelope and its error mapping.
    /// </summary>
    public async Task<ResponseModel<T>> NpPostAsync<T>(string url, object data = null, HttpClient client = null)
    {
        string postData = JsonConvert.SerializeObject(data);

        CancelTokenSource = new CancellationTokenSource();

        try
        {
            string actualUrl = BaseUrl + url;

            var uri = new Uri(actualUrl);

            var content = new StringContent(postData, Encoding.UTF8, "application/json");

            RequestCookieAdd(content, uri.Host);

            HttpResponseMessage response = await (client ?? httpClient).PostAsync(actualUrl, content, CancelTokenSource.Token);

            response.EnsureSuccessStatusCode();

            ResponseCookieSave(response, uri.Host);

            return JsonConvert.DeserializeObject<ResponseModel<T>>(await response.Content.ReadAsStringAsync());
        }
        catch (Exception e)
        {
            return NpExplainException<T>(e);
        }
    }
}

/*
 * Coordinates a client's login and its later use of one domain's services. A username entered
 * through the UI gives a domain, discovery returns that domain's configuration, and InitDomain
 * builds the blind client from it. ExecuteObvinoCommandAsync shows a QR code holding a fresh
 * session key and client public key, starts a server session with the encrypted request, polls
 * until a reply arrives, then removes the reply's two encryption layers. After a login whose user
 * matches the requested name, the key, storage, messaging and directory clients are created and
 * initialized from the login response. Status and ObvinoCommandStatus record the outcome of the
 * latest login and command.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Obvino.BlindApi.Models.BlindSession;
using Obvino.BlindClient.Client;
using Obvino.Client.Core;
using Obvino.Dir.Client;
using Obvino.Discovery.Client;
using Obvino.KeyApi.Client;
using Obvino.Messaging.Client;
using Obvino.Models.Http;
using Obvino.Models.Manifest;
using Obvino.Models.UI;
using Obvino.Proto;
using Obvino.Proto.BlindApi;
using Obvino.Proto.CanonicalCrypto;
using Obvino.Proto.Crypto;
using Obvino.Proto.Data;
using Obvino.Proto.Discovery;
using Obvino.Shared.Core;
using Obvino.Shared.Core.Api;
using Obvino.Storage.Client;
using Obvino.Models.Data;

namespace Obvino.Client.Context
{
    public enum BlindLoginStatus { None = 0, Error = 1, Success = 2 };
    public enum ObvinoCommandStatus { None = 0, ServerSessionStarted = 1, Error = 2, Success = 3 };

    public class ClientContext : ApiClientBase
    {
        public string AppName { get; set; }
        public string Domain { get; set; }
        public ObvinoConfiguration Config;
        /// <summary>
        /// Regenerated for every command; only its private key can open the outer, asymmetric layer
        /// of the server's reply.
        /// </summary>
        private EccKeyPair BlindClientAsym = null;       // [private, public]
        /// <summary>
        /// Regenerated for every command, placed in the QR code, and used both to encrypt the
        /// request and to decrypt the reply's inner layer.
        /// </summary>
        private CryptoKey SessionKey = null;
        private string BlindClientPubKey = null;
        private string SessionId = null;
        public IUserInteraction UI { get; set; }

        public ICookieProvider CookieProvider { get; set; }
        public Obvino.BlindClient.Client.BlindClient BlindClient { get; set; }
        public KeyClient KeyClient { get; set; }
        public StorageClient StorageClient { get; set; }
        public MessagingClient MessagingClient { get; set; }
        public DirClient DirClient { get; set; }

        /// <summary>
        /// Set by BlindLoginAsync and cleared by Logout; IsLoggedIn and UserInfo are derived from
        /// it, so null here means logged out.
        /// </summary>
        public BlindLoginResponse BlindLoginResponse = null;
        public AppManifest AppManifest = null;

        public ClientContext(string appName, IUserInteraction ui, ICookieProvider cookieProvider)
        {
            AppName = appName;
            UI = ui;
            Status = BlindLoginStatus.None;
            CookieProvider = cookieProvider;
        }

        /// <summary>
        /// A failed discovery lookup is passed back as an error of the same shape; otherwise the
        /// result reflects InitDomain's return value.
        /// </summary>
        public async Task<HttpResponseModel<StringResponse>> InitDomainAsync(string domain)
        {
            var discoveryResponse = await DiscoveryClient.Instance.GetDomainConfigurationAsync(domain);
            if (!discoveryResponse.IsSuccess())
            {
                return ErrorResponse<StringResponse>(discoveryResponse);
            }
            return (InitDomain(discoveryResponse.Data.ObvinoConfiguration)
                ? this.SuccessStringResponse()
                : this.ErrorStringResponse($"Domain '{domain}' supports OBVINO protocols but OBVINO client initialization has failed"));
        }

        public bool InitDomain(ObvinoConfiguration obvinoConfig)
        {
            // Clearing first keeps service clients from an earlier domain from surviving; apart
            // from BlindClient, all of them stay null until LoginAsync succeeds.
            Reset();        // re-initialize
            Config = obvinoConfig;
            Domain = Config.Domain;
            BlindClient = new Obvino.BlindClient.Client.BlindClient(Config.BlindServiceUri, AppName, CookieProvider);
            return true;
        }

        /// <summary>
        /// Clears only the domain configuration and the service clients; session keys and the login
        /// response are left as they are, which Logout handles.
        /// </summary>
        public void Reset()
        {
            Domain = null;

            Config = null;

            BlindClient = null;
            KeyClient = null;
            StorageClient = null;
            MessagingClient = null;
            DirClient = null;
        }

        /// <summary>
        /// Because of the Conditional attribute, calls are removed from non-DEBUG builds, including
        /// the evaluation of their arguments.
        /// </summary>
        [Conditional("DEBUG")]
        public void LogDebug(string message)
        {
            Console.WriteLine(DateTime.Now.ToString() + " - " + message);
        }

        /// <summary>
        /// Needs InitDomain to have run first, because BlindClient is null until then.
        /// </summary>
        public bool CancelQrCodePolling()
        {
            return BlindClient.CancelRequest();
        }

        public BlindLoginStatus Status { get; set; }

        public ObvinoCommandStatus ObvinoCommandStatus { get; set; }

        public BlindLoginResponse LoginResponse => BlindLoginResponse;

        public bool IsLoggedIn => UserInfo != null;

        public UserInfo UserInfo => this.BlindLoginResponse?.UserInfo;

        /// <summary>
        /// After this, IsLoggedIn is false, but the service clients built at login are not cleared.
        /// </summary>
        public void Logout()
        {
            SessionKey = null;
            SessionId = null;
            BlindClientAsym = null;
            BlindClientPubKey = null;
            BlindLoginResponse = null;
        }

        /// <summary>
        /// LoginAsync creates a new one on each call; the UI completes it through
        /// CallbackToContinueWithUsername.
        /// </summary>
        private TaskCompletionSource<string> continueWithUsernameTask;

        /// <summary>
        /// SetResult can succeed only once per task, so a second call during the same login throws
        /// InvalidOperationException.
        /// </summary>
        public void CallbackToContinueWithUsername(string username) { continueWithUsernameTask.SetResult(username); }

        public async Task<HttpResponseModel<StringResponse>> LoginAsync()
        {
            this.continueWithUsernameTask = new TaskCompletionSource<string>();
            UI.ShowUsernameWindow(this.CallbackToContinueWithUsername);
            await this.continueWithUsernameTask.Task;
            if (!this.continueWithUsernameTask.Task.IsCompletedSuccessfully)
            { return this.ErrorStringResponse("Error while waiting for UserName to be provided"); }

            string userName = this.continueWithUsernameTask.Task.Result;

            // The domain to contact is taken from the username itself, so the username decides
            // which configuration discovery returns.
            string domain = CryptoUtils.GetDomain(userName);
            var initResult = await InitDomainAsync(domain);
            if (!initResult.IsSuccess())
            {
                return initResult;
            }
            await this.BlindLoginAsync();
            if (IsLoggedIn)
            {
                // Logged in - we also must check that logged in UserName corresponds to username requested in login
                string requestedUserName = userName.Trim().ToLower();
                string loggedInUserName = UserInfo.FullUserName().ToLower();
                if (requestedUserName != loggedInUserName)
                {
                    Logout();
                    return this.ErrorStringResponse($"Error - unexpected login attempt with UserName='{loggedInUserName}' which is different from the expected UserName='{requestedUserName}'.");
                }

                AppManifest = AppManifest.GetAppManifest(AppName);
                // only after login - parse and initialize AppManifest

                if (this.LoginResponse?.GetKeyApiAccessCertifiedKeyPair() == null)
                {  // we expect KeyApi Access keys to be always supplied from OBVINO!
                    return this.ErrorStringResponse("Unexpected Error - after Successful Login we have not received BLR.KeyApiAccessKeyPair!");
                }

                // Each service client takes its URI from the discovered Config and its credentials
                // from the same login response.
                this.KeyClient = new KeyClient(Config.KeyServiceUri, AppName);
                this.KeyClient.InitAfterLogin(this.LoginResponse);

                StorageClient = new StorageClient(Config.StorageServiceUri, AppName);
                StorageClient.InitAfterLogin(this.LoginResponse);

                MessagingClient = new MessagingClient(Config.MessagingServiceUri, AppName, CookieProvider);
                MessagingClient.InitAfterLogin(this.LoginResponse);

                DirClient = new DirClient(Config.DirServiceUri, AppName, CookieProvider);
                DirClient.InitAfterLogin(this.LoginResponse);

                return this.SuccessStringResponse();    // login succeeded
            }
            else
            {
                return this.ErrorStringResponse("Login failed");     // login failure
            }
        }


        public async Task BlindLoginAsync()
        {
            // Reset before the command so that a Success left from an earlier login cannot stand
            // if this attempt fails.
            Status = BlindLoginStatus.None;
            BlindLoginRequest request = new BlindLoginRequest();
            request.AppName = AppName;
            // The serialized request is the payload, and "login" is the command name carried in
            // the QR code.
            var cmdResponse = await this.ExecuteObvinoCommandAsync("login", request.GetByteArray());
            if (!cmdResponse.IsSuccess())
            {
                Status = BlindLoginStatus.Error;
                BlindLoginResponse = null;
                return;
            }

            // On success the decrypted reply bytes are parsed into the login response that
            // IsLoggedIn depends on.
            BlindLoginResponse = BlindLoginResponse.Create(cmdResponse.Data.Message);

            Status = BlindLoginStatus.Success;
        }


        public async Task<HttpResponseModel<QrCommandResponse>> ExecuteObvinoCommandAsync(string qrCommand, byte[] request)
        {
            ObvinoCommandStatus = ObvinoCommandStatus.None;
            // New keys on every call mean a reply can be read only with this command's keys, which
            // also replace any earlier ones.
            SessionKey = CryptoUtils.GetRandomSymKey();
            BlindClientAsym = CryptoUtils.GetRandomAsymKeyPair();
            BlindClientPubKey = BlindClientAsym.PublicKey.GetBase64String();

            QrCommand qrcmd = new QrCommand
            {
                Cmd = qrCommand,
                Server = BlindClient.BaseUrl,
                ClientPub = BlindClientPubKey,
                SessionKey = SessionKey.GetBase64String()
            };
            string qrCodeText = qrcmd.ToQrString();
            await UI.ShowQrCodeWindowAsync("SessionId not used", qrCodeText);

            // The request is encrypted with the same session key the QR code carries, so whoever
            // scans the code can read it.
            var encryptedRequest = CryptoUtils.SymEncrypt(request, SessionKey);
            var sessionResponse = await BlindClient.SessionStartAsync(BlindClientPubKey, encryptedRequest.GetBase64String());

            if (sessionResponse.IsSuccess())
            {
                ObvinoCommandStatus = ObvinoCommandStatus.ServerSessionStarted;
            }
            else
            {
                ObvinoCommandStatus = ObvinoCommandStatus.Error;
                // SessionId still holds the previous command's value, or null, because this
                // session's id is assigned only after success.
                UI.HideQrCodeWindow(SessionId);
                UI.ShowError(sessionResponse.Message);
                return this.ErrorResponse<QrCommandResponse>(sessionResponse.Message);
            }
            SessionId = sessionResponse.Data.SessionId;

            HttpResponseModel<MessagePollResponse> pollResponse;
            // The loop runs again whenever the status is "TIMEOUT", with no limit on attempts; any
            // other status, error or not, ends it.
            do
            {
                pollResponse = await BlindClient.MessagePollAsync(BlindClientPubKey, 1);
            } while (pollResponse.Status == "TIMEOUT");

            UI.HideQrCodeWindow(SessionId);
            string encResponseBase64 = pollResponse.Data?.Message;
            // A missing or empty message counts as failure, and the poll response's message is
            // returned.
            if (string.IsNullOrEmpty(encResponseBase64))
            {
                ObvinoCommandStatus = ObvinoCommandStatus.Error;
                return this.ErrorResponse<QrCommandResponse>(pollResponse.Message);
            }
            // Decryption reverses two layers: first the asymmetric one with the client's private
            // key, then the symmetric one with the session key.
            var encResponseBytes = AsymEncryptedBytes.Create(encResponseBase64);
            SymEncryptedBytes encryptedLoginResponse = SymEncryptedBytes.Create(CryptoUtils.DecryptAsym(encResponseBytes, BlindClientAsym.PrivateKey));
            byte[] responseBytes = CryptoUtils.SymDecrypt(encryptedLoginResponse, SessionKey);

            var result = new HttpResponseModel<QrCommandResponse>();
            result.Data = new QrCommandResponse();
            result.Data.Message = responseBytes;
            // The result carries no status text; success is recorded in ObvinoCommandStatus
            // instead.
            result.Data.Status = "";
            ObvinoCommandStatus = ObvinoCommandStatus.Success;
            return result;
        }
    }
}

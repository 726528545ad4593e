using Obvino.Client.Core;
using Obvino.Models.Discovery;
using Obvino.Models.Http;
using Obvino.Models.UI;
using Obvino.Proto;
using Obvino.Proto.Crypto;
using Obvino.Proto.Discovery;
using Obvino.Proto.Zenvafen;
using Obvino.Proto.Zenvafen.Api;
using Obvino.Shared.Core;
using Obvino.Shared.Core.Api;
using Zenvafen.BlindApi.Client;
using Zenvafen.Discovery.Client;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Zenvafen.Client.Context
{
    public class ClientContext : ApiClientBase
    {
        private int TimeoutMs = 120_000;

        public readonly string AppName;
        public int CommandCount = 0;

        public ZenvafenConfiguration Config;
        public QrCommandStatus QrCommandStatus { get; set; }

        public bool CanPair    => (CommandCount == 0);
        public bool CanSwitchPubKey => (CommandCount == 0);

        public string Domain { get; set; }

        public IUserInteraction UI { get; set; }

        public IAsymKeyItemProvider AsymKeyItemProvider { get; set; }

        public ICookieProvider CookieProvider { get; set; }

        public BlindClient BlindClient { get; set; }

        public ClientContext(string appName, IUserInteraction ui, IAsymKeyItemProvider asymKeyItemProvider, ICookieProvider cookieProvider)
        {
            AppName = appName;
            UI = ui;
            AsymKeyItemProvider = asymKeyItemProvider;
            CookieProvider = cookieProvider;
        }

        /// <summary>
        /// Looks up the domain's ZENVAFEN configuration through discovery and then builds the blind
        /// client from it. A failed lookup passes through the discovery error.
        /// </summary>
        public async Task<HttpResponseModel<StringResponse>> InitDomainAsync(string domain)
        {
            var resp = await DiscoveryClient.Instance.GetDomainZenvafenConfigurationAsync(domain);

            if (resp.IsSuccess())
            {
                if (!InitDomain(resp.Data.ZenvafenConfiguration))
                {
                    return ErrorStringResponse($"Domain '{domain}' supports ZENVAFEN protocols but ZENVAFEN client initialization has failed");
                }
                return SuccessStringResponse();
            }

            return ErrorResponse<StringResponse>(resp);
        }

        /// <summary>
        /// Every init begins with Reset, so a failed or partial init never leaves an old domain's
        /// client in place.
        /// </summary>
        public bool InitDomain(ZenvafenConfiguration zenvafenConfig)
        {
            Reset();

            Config = zenvafenConfig;
            Domain = Config.Domain;
            BlindClient = new BlindClient(Config.BlindServiceUri, AppName, "CA2MA", CookieProvider);

            return true;
        }

        public HttpResponseModel<StringResponse> InitDomain(string blindServiceUriTemplate)
        {
            Reset();

            Config = null;
            Domain = null;
            var blindServiceUri = blindServiceUriTemplate;
            if (blindServiceUri.Contains("%localip%"))
            {
                var localip = NetworkUtils.GetLocalIPAddress()?.ToString();
                if (string.IsNullOrWhiteSpace(localip))
                {
                    return ErrorStringResponse($"Cannot determine local IP address which is needed to calculate BlindServiceUri based on the template '{blindServiceUriTemplate}'");
                }

                blindServiceUri = blindServiceUri.Replace("%localip%", localip);
            }

            BlindClient = new BlindClient(blindServiceUri, AppName, "CA2MA", CookieProvider);

            return SuccessStringResponse();
        }

        /// <summary>
        /// Tries the sources in this order: a domain through discovery, then a direct URI template,
        /// then the fixed org-level domain. The first source that is non-blank decides the result,
        /// and a failure there does not fall through to the next source.
        /// </summary>
        public async Task<HttpResponseModel<StringResponse>> InitFromConfigAsync(string blindServiceDomain, string blindServiceUriTemplate)
        {
            if (!string.IsNullOrWhiteSpace(blindServiceDomain))
            {
                var resp = await DiscoveryClient.Instance.GetDomainZenvafenConfigurationAsync(blindServiceDomain);
                if (resp.IsSuccess())
                {
                    if (!InitDomain(resp.Data.ZenvafenConfiguration))
                    {
                        return ErrorStringResponse($"Discovery successful for domain='{blindServiceDomain}' but then Init failed - should never happen");
                    }
                    return SuccessStringResponse();
                }

                return ErrorResponse<StringResponse>(resp);
            }

            if (!string.IsNullOrWhiteSpace(blindServiceUriTemplate))
            {
                var resp = InitDomain(blindServiceUriTemplate);
                if (resp.IsSuccess())
                {
                    return SuccessStringResponse();
                }

                return ErrorResponse<StringResponse>(resp);
            }


            {
                // fallback try known org-level domain
                blindServiceDomain = "org-domain.example";
                var resp = await DiscoveryClient.Instance.GetDomainZenvafenConfigurationAsync(blindServiceDomain);
                if (resp.IsSuccess())
                {
                    if (!InitDomain(resp.Data.ZenvafenConfiguration))
                    {
                        return ErrorStringResponse($"Discovery successful for domain='{blindServiceDomain}' but then Init failed - should never happen");
                    }
                    return SuccessStringResponse();
                }

                return ErrorResponse<StringResponse>(resp);
            }
        }

        /// <summary>
        /// Drops the blind client along with the domain. Commands need a successful init before
        /// they run again, or they fail on a null BlindClient.
        /// </summary>
        public void Reset()
        {
            Domain = null;
            Config = null;
            BlindClient = null;
        }


        [Conditional("DEBUG")]
        public void LogDebug(string message)
        {
            Console.WriteLine(DateTime.Now.ToString() + " - " + message);
        }

        /// <summary>
        /// Runs one command round trip for the given QR command name. The QR window stays open
        /// while MainFlowAsync runs, and it is hidden again whenever that flow returns, on error or
        /// success. If MainFlowAsync throws, the window is not hidden.
        /// </summary>
        public async Task<HttpResponseModel<TypedMessage>> ExecuteQrCommandAsync(string qrCommand, ProtoBase request)
        {
            QrCommandStatus = QrCommandStatus.None;

            BlindClient.InitClientApplication();

            // A stored key is loaded only while no command has succeeded in this session. After
            // the first success, the key in use stays fixed until the application restarts.
            if (CanSwitchPubKey)
                InitClientApplicationWithMostRecentReceiverKey();

            // Display QR Code
            var qrdata = BlindClient.GetQrString(qrCommand);
            await UI.ShowQrCodeWindowAsync($"SessionId not used", qrdata);

            // Execute flow
            var resp = await MainFlowAsync(request);

            // Hide QR Code
            UI.HideQrCodeWindow(string.Empty);

            return resp;
        }

        /// <summary>
        /// Loops until it gets a payload or an error. Each call allows at most one key switch and
        /// at most one pairing triggered by a switch. That limit keeps a phone that keeps asking to
        /// switch from holding the loop forever.
        /// </summary>
        public async Task<HttpResponseModel<TypedMessage>> MainFlowAsync(ProtoBase request)
        {
            // Each flow starts again from a 120 second poll window. Both the payload poll and the
            // pairing poll use this value.
            TimeoutMs = 120_000;

            bool switchAllowed = true;
            bool pairingAllowed = true;

            // if we have no receiverAK (paired publickey) make sure to go through pairing first
            if (BlindClient.ReceiverAsym == null)
            {
                var reqPair = TypedMessage.Create(BlindMessageType.PAIRING_REQUESTED_CA, new byte[] { });
                var respPair = await PairingFlowAsync(null, reqPair);
                if (respPair.IsError())
                    return ErrorResponse<TypedMessage>(respPair);
            }

            while (true)
            {
                // Query the payload service, get ciphertext for certain
                // timeout seconds and attempt to decrypt and process it
                var respPayload = await GetPayloadFlowAsync(request, TimeoutMs);
                if (respPayload.IsError())
                    return ErrorResponse<TypedMessage>(respPayload);

                var payload = respPayload.Data;

                // Payload received et decrypted
                if (payload.IsPayload)
                {
                    // Counting the success locks the session: CanPair and CanSwitchPubKey become
                    // false from now on.
                    CommandCount++;                    
                    return SuccessResponse(payload.TypedMessage);
                }

                // (rare) CA requested SWITCH pubkey
                if (payload.IsSwitchRequested)
                {
                    // Once commands have used one key, moving to another within the same session
                    // is refused.
                    if (!CanSwitchPubKey)
                        return ErrorResponse<TypedMessage>($"Cannot SWITCH to another PubKey b/c in this session we have already performed {CommandCount} successful operations with the existing PubKey. If you still want to switch, please close and re-open this application to start a new session.");

                    if (!switchAllowed)
                        return ErrorResponse<TypedMessage>($"Switching Public Key has been requested more than once.");

                    switchAllowed = false;

                    // CA requested switching of Asym Keys to another ID in KeyStore    
                    var proposedKeyId = payload.GetSwitchPubKeyRequest();

                    // Atempt to switch ....
                    var wasSwitched = this.SwitchPubKey(proposedKeyId);
                    // The phone asked for a key that is not in the local store, so a new pairing
                    // takes its place. After that pairing succeeds, the loop sends the request
                    // again under the new key.
                    if (!wasSwitched)
                    {
                        // Cannot switch due to CA not being paired with MA either at all or at least with MA that uses this key 
                        if (!pairingAllowed)
                            return ErrorResponse<TypedMessage>($"Pairing has been requested more than once.");

                        pairingAllowed = false;

                        // Execute pairing flow and retry
                        var reqPair = TypedMessage.Create(BlindMessageType.SWITCH_PUBKEY_REJECTED, new byte[] { });
                        var respPair = await PairingFlowAsync(null, reqPair);
                        if (respPair.IsError())
                            return ErrorResponse<TypedMessage>(respPair); // exit the neverending loop
                    }

                    // when switch pubkey was successful, another iteration should follow and normally we should receive payload
                    continue;
                }

                // error switching or other error
                if (payload.IsError)
                    return ErrorResponse<TypedMessage>(payload.ErrorMessage ?? "");

                // The reply was neither a payload, a switch request nor an error.
                return ErrorResponse<TypedMessage>("unexpected error while trying to process command result message");
            }
        }

        public async Task<HttpResponseModel<MsgHelper>> GetPayloadFlowAsync(ProtoBase request, int timeoutMs)
        {
            var resp = await BlindClient.EncryptSendPollDecrypt(request, timeoutMs);
            if (resp.IsError())
                return ErrorResponse<MsgHelper>(resp);

            return SuccessResponse(resp.Data);
        }

        /// <summary>
        /// Pairing can be started by this side, when requestFromMobileApp is null and
        /// messageToMobileApp is sent. It can also be completed from a request the phone already
        /// sent. In both cases the user must type the code shown on the phone. A null Data with
        /// success means pairing completed.
        /// </summary>
        public async Task<HttpResponseModel<TypedMessage>> PairingFlowAsync(PairingRequest requestFromMobileApp, TypedMessage messageToMobileApp)

        {     
            // Pairing replaces the receiver key, so it is only allowed before the first successful
            // command.
            if (!CanPair)         
                return ErrorResponse<TypedMessage>($"Cannot PAIR with another PubKey b/c in this session we have already performed {CommandCount} successful operations with the existing PubKey. If you still want to pair, then close and re-open this application to start a new session.");        

            // In Pairing-mode receiverAsym is null
            BlindClient.ReceiverAsym = null;

            // We are either initialized initiator of the pairing or not
            var pairingRequest = requestFromMobileApp;

            // Receiver key is null here, so this exchange goes out unencrypted for a specific
            // receiver. The phone's reply must be a pairing request carrying its public key and
            // code.
            if (pairingRequest == null)
            {
                // we are iniating the pairing sequence

                // Send request and get back information about mobile application
                var msg = messageToMobileApp; 

                var resp1 = await BlindClient.EncryptSendPollDecryptTypedMessage(msg, TimeoutMs);
                if (resp1.IsError())
                {
                    return ErrorResponse<TypedMessage>(resp1);
                }

                var reply = resp1.Data;
                if (reply.IsError)
                {
                    return ErrorResponse<TypedMessage>($"Expected Pairing information from MA but received this error: {reply.ErrorMessage}");
                }

                if (!reply.IsPairingRequestedByMa)
                {
                    // this is unexpected situation
                    return ErrorResponse<TypedMessage>($"Mobile Application declined our PAIRING request");
                }

                // fetch pubkey from pairingdata
                pairingRequest = reply.GetPairingRequest();
            }            

            // Finally, ask user to enter pairing code
            var respPairingCode = await UI.GetUserInputAsync("pairing-code");
            if (respPairingCode.IsError())
            {
                return ErrorResponse<TypedMessage>(respPairingCode);
            }
            var pairingCode = respPairingCode.Data.StringValue;

            // The code is compared exactly, with no trimming or case folding, so stray whitespace
            // fails the check. On failure the receiver key stays null, and the next command starts
            // pairing again.
            if (pairingCode != pairingRequest.PairingCode)
            {
                return ErrorResponse<TypedMessage>($"Invalid Pairing Code! Your code ('{pairingCode}') is not matching the code from Mobile Application ('{pairingRequest.PairingCode}')");
            }

            // Initialize the newly paired pubkey
            BlindClient.ReceiverAsym = new AsymKeyItem(pairingRequest.PubKey);
            // Saves the key and marks it most recent, so a later
            // InitClientApplicationWithMostRecentReceiverKey picks it up.
            AsymKeyItemProvider.SaveAsymKeyItem(BlindClient.ReceiverAsym);
            AsymKeyItemProvider.SetMostRecentKeyId(BlindClient.ReceiverAsym.KeyHashId);

            return SuccessResponse<TypedMessage>(null); // this means overall success
        }

        /// <summary>
        /// Throws if a command has already succeeded. ExecuteQrCommandAsync checks CanSwitchPubKey
        /// before calling. A blank most-recent id leaves the receiver key null, which forces
        /// pairing in MainFlowAsync.
        /// </summary>
        public void InitClientApplicationWithMostRecentReceiverKey()
        {
            if (!CanSwitchPubKey)
            {
                throw new ApplicationException($"Called InitCaWithMostRecentReceiverKey() but CanSwitchPubKey == false , this should not happen");
            }

            var currKeyId = this.AsymKeyItemProvider.GetMostRecentKeyId();
            this.BlindClient.ReceiverAsym = string.IsNullOrWhiteSpace(currKeyId) ?  null : this.AsymKeyItemProvider.Get(currKeyId);          
        }

        /// <summary>
        /// Returns false when the proposed id is not stored, and leaves the current key as it is.
        /// On success the switched-to key becomes the most recent one.
        /// </summary>
        public bool SwitchPubKey(string proposedKeyId)
        {
            // Check if there is existing AsymKeyItem 
            var availableKeyItem = AsymKeyItemProvider.Get(proposedKeyId);
            if (availableKeyItem == null)
            {
                // We don't have receiver Asym Key yet, initiate pairing_flow
                return false;
            }

            // Switch to existing AsymKeyItem from store
            this.BlindClient.ReceiverAsym = availableKeyItem;
            this.AsymKeyItemProvider.SetMostRecentKeyId(BlindClient.ReceiverAsym.KeyHashId);

            return true;
        }

        /// <summary>
        /// Builds a single-item request. An empty id is used for the one-key overloads.
        /// </summary>
        public WrapKeyRequest GetWrapKeyRequest(string id, CryptoKey unwrappedDek, AssociatedDataDek associatedDataSource)
        {
            var request = new WrapKeyRequest();
            {
                var reqItem = WrapKeyRequestItem.Create(id, unwrappedDek, associatedDataSource);
                request.Items.Add(reqItem);
            }

            return request;
        }

        /// <summary>
        /// Wrap key
        /// </summary>
        /// <param name="unwrappedDek"></param>
        /// <param name="associatedDataSource"></param>
        /// <returns></returns>
        public async Task<HttpResponseModel<WrapKeyResponse>> WrapKeyAsync(CryptoKey unwrappedDek, AssociatedDataDek associatedDataSource)
        {
            var request = GetWrapKeyRequest(string.Empty, unwrappedDek, associatedDataSource);

            return await WrapKeyAsync(request);
        }

        public async Task<HttpResponseModel<WrapKeyResponse>> WrapKeyAsync(WrapKeyRequest request)
        {
            // Issue QR command and get back the response
            var respQrCommand = await ExecuteQrCommandAsync("wrapkey", request);
            // Only the message text is carried over from the failed response.
            if (!respQrCommand.IsSuccess())
            {
                return BlindClient.ErrorResponse<WrapKeyResponse>(respQrCommand.Message);
            }

            // Convert message bytes msg into WrapKeyResponse proto instance
            return new HttpResponseModel<WrapKeyResponse>() { Data = WrapKeyResponse.Create(respQrCommand.Data.MessageBytes) };
        }

        public UnwrapKeyRequest GetUnwrapKeyRequest(string id, SymEncryptedBytes wrappedDek, AssociatedDataDek associatedDataDek, bool validateAssociatedData)
        {
            var request = new UnwrapKeyRequest();
            {
                var reqItem = UnwrapKeyRequestItem.Create(id, wrappedDek, associatedDataDek, validateAssociatedData);
                request.Items.Add(reqItem);
            }

            return request;
        }

        /// <summary>
        /// Unwrap key
        /// </summary>
        /// <param name="wrappedDek"></param>
        /// <param name="associatedDataDek"></param>
        /// <returns></returns>
        public async Task<HttpResponseModel<UnwrapKeyResponse>> UnwrapKeyAsync(SymEncryptedBytes wrappedDek, AssociatedDataDek associatedDataDek, bool validateAssociatedData = true)
        {
            var request = GetUnwrapKeyRequest(string.Empty, wrappedDek, associatedDataDek, validateAssociatedData);

            return await UnwrapKeyAsync(request);

        }

        public async Task<HttpResponseModel<UnwrapKeyResponse>> UnwrapKeyAsync(UnwrapKeyRequest request)
        {
            // Issue QR command and get back the response
            var respQrCommand = await ExecuteQrCommandAsync("unwrapkey", request);
            if (!respQrCommand.IsSuccess())
            {
                return BlindClient.ErrorResponse<UnwrapKeyResponse>(respQrCommand.Message);
            }

            // Convert message bytes msg into UnwrapKeyResponse proto instance
            return new HttpResponseModel<UnwrapKeyResponse>() { Data = UnwrapKeyResponse.Create(respQrCommand.Data.MessageBytes) };
        }

        public ResealKeyRequest GetResealKeyRequest(string id, SymEncryptedBytes wrappedDek, AssociatedDataDek oldAdDek, AssociatedDataDek newAdDek, bool validateAssociatedData)
        {
            var request = new ResealKeyRequest();
            var reqItem = ResealKeyRequestItem.Create(id, wrappedDek, oldAdDek, newAdDek, validateAssociatedData);
            request.Items.Add(reqItem);
           
            return request;
        }

        /// <summary>
        /// Reseal key
        /// </summary>
        /// <param name="wrappedDek"></param>
        /// <param name="oldAdDek"></param>
        /// <param name="newAdDek"></param>
        /// <returns></returns>
        public async Task<HttpResponseModel<ResealKeyResponse>> ResealKeyAsync(SymEncryptedBytes wrappedDek, AssociatedDataDek oldAdDek, AssociatedDataDek newAdDek , bool validateAssociatedData = true)
        {            
            var request = GetResealKeyRequest(string.Empty, wrappedDek, oldAdDek, newAdDek, validateAssociatedData);

            return await ResealKeyAsync(request);
        }

        public async Task<HttpResponseModel<ResealKeyResponse>> ResealKeyAsync(ResealKeyRequest request)
        {         
            // Issue QR command and get back the response
            var respQrCommand = await ExecuteQrCommandAsync("resealkey", request);
            if (!respQrCommand.IsSuccess())
            {
                return BlindClient.ErrorResponse<ResealKeyResponse>(respQrCommand.Message);
            }     

            // Convert message bytes msg into ResealKeyResponse proto instance
            return new HttpResponseModel<ResealKeyResponse>() { Data = ResealKeyResponse.Create(respQrCommand.Data.MessageBytes) };
        }

        public bool CancelQrCodePolling()
        {
            return BlindClient.CancelRequest();
        }
    }

    /// <summary>
    /// Validation levels, in increasing order of strictness.
    /// </summary>
    public enum Validation
    {
        None = 0,
        Resealing = 1,
        Full = 2
    }

    /// <summary>
    /// None is set at the start of every command.
    /// </summary>
    public enum QrCommandStatus
    {
        None = 0,
        ServerSessionStarted = 1,
        Error = 2,
        Success = 3
    }
}

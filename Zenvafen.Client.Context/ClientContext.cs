/*
 * Holds the state of one client session and runs key operations on a paired mobile app through a
 * tunnel. Initialization resets domain, configuration and tunnel client, then picks a tunnel
 * endpoint by discovering a domain's configuration or by expanding a URI template. Each command
 * shows a QR code, and MainFlowAsync pairs if no receiver key is set, sends the request and
 * handles switch-key replies until a payload or an error arrives. The wrap and unwrap methods
 * batch envelope wrappers into one KeyOpRequest, send it through KeyOpAsync and match the response
 * items back to wrappers by Index. Once CommandCount is nonzero, pairing and key switching are
 * refused for the rest of the session.
 */
using Google.Protobuf;
using Obvino.Common.Client.Api;
using Obvino.Common.Crypto;
using Obvino.Models.Http;
using Obvino.Proto;
using Obvino.Common.Proto.Crypto;
using Obvino.Shared.Core;
using Obvino.Proto.Zenvafen;
using Zenvafen.Discovery.Client;
using Zenvafen.Proto.Api;
using Zenvafen.Tunnel.Client;
using System.Diagnostics;
using Obvino.Common.Client.Cookie;
using Obvino.Common.Client.UI;
using static Zenvafen.Tunnel.Client.TunnelClient;
using Zenvafen.Proto;
using Zenvafen.Proto.Discovery;
using Zenvafen.Shared.Discovery;
using Zenvafen.Tunnel.Shared;


namespace Zenvafen.Client.Context
{
    public partial class ClientContext : CommonContext
    {
        /// <summary>
        /// Set only in the constructor; it is stamped on every KeyOpRequest and on associated data,
        /// and passed to each new TunnelClient.
        /// </summary>
        public readonly string AppName;
        /// <summary>
        /// Counts commands that returned a payload and is incremented only in MainFlowAsync.
        /// CanPair and CanSwitchPubKey both require it to be zero, so after the first successful
        /// command the receiver key is fixed for the session.
        /// </summary>
        public int CommandCount;
        /// <summary>
        /// Set by InitDomain(ZenvafenConfiguration); it is null after template initialization or
        /// Reset.
        /// </summary>
        public ZenvafenConfiguration Config;

        /// <summary>
        /// Reset to None at the start of each ExecuteQrCommandAsync.
        /// </summary>
        public QrCommandStatus QrCommandStatus { get; set; }

        public bool CanPair { get { return CommandCount == 0; } }
        public bool CanSwitchPubKey { get { return CommandCount == 0; } }

        public string Domain { get; set; }
        /// <summary>
        /// Stored by InitFromConfigAsync. With discovery, a nonblank value overrides the
        /// configuration's key; with a template, it is copied as is, even when null.
        /// </summary>
        public string? ApiKey { get; set; }
        public IUserInteraction UI { get; set; }
        public IAsymKeyItemProvider AsymKeyItemProvider { get; set; }
        public ICookieProvider CookieProvider { get; set; }
        /// <summary>
        /// Null until an InitDomain overload runs, and null again after Reset. The command, pairing
        /// and cancel paths dereference it directly, so an initialization must come first.
        /// </summary>
        public TunnelClient TunnelClient { get; set; }


        /// <summary>
        /// Poll timeout in milliseconds for sending requests and pairing: 120 * 1000 = 120000, two
        /// minutes. MainFlowAsync sets it back to this value on each call.
        /// </summary>
        private int TimeoutMs = 120 * 1000;

        /// <summary>
        /// Only stores the collaborators. No tunnel client exists until one of the InitDomain paths
        /// runs.
        /// </summary>
        public ClientContext(string appName, IUserInteraction ui, IAsymKeyItemProvider asymKeyItemProvider, ICookieProvider cookieProvider)
        {
            AppName = appName;
            UI = ui;
            AsymKeyItemProvider = asymKeyItemProvider;
            CookieProvider = cookieProvider;
        }

        /// <summary>
        /// A failed discovery lookup is returned as its own error, converted to the string response
        /// type. Otherwise the bool from InitDomain picks success or a descriptive error.
        /// </summary>
        public async Task<HttpResponseModel<StringResponse>> InitDomainAsync(string domain)
        {
            HttpResponseModel<ZenvafenDiscoveryResponse> httpResponse = await DiscoveryClient.Instance.GetDomainZenvafenConfigurationAsync(domain);
            if (!httpResponse.IsSuccess())
            {
                return ErrorResponse<StringResponse>(httpResponse);
            }

            return InitDomain(httpResponse.Data.ZenvafenConfiguration)
                    ? SuccessStringResponse(null)
                    : ErrorStringResponse($"Domain '{domain}' supports ZENVAFEN protocols but ZENVAFEN client initialization has failed");
        }

        /// <summary>
        /// Reset runs first so no tunnel client or domain from a previous initialization survives.
        /// A new TunnelClient is then built for the configuration's tunnel URI, with direction
        /// DirectionCA2MA and the shared cookie provider.
        /// </summary>
        public bool InitDomain(ZenvafenConfiguration zenvafenConfig)
        {
            this.Reset();

            this.Config = zenvafenConfig;
            this.Domain = Config.Domain;
            this.TunnelClient = new TunnelClient(Config.TunnelServiceUri, AppName, ZenvafenTunnelProtocol.DirectionCA2MA, CookieProvider);
            // Key precedence example: ApiKey "k1" with configuration key "k2" gives "k1"; ApiKey
            // null or whitespace gives "k2".
            this.TunnelClient.ApiKey = !string.IsNullOrWhiteSpace(this.ApiKey) ? this.ApiKey : zenvafenConfig.ApiKey;

            // The UI is told which endpoint is in use; ExecuteQrCommandAsync repeats this with
            // TunnelClient.BaseUrl before each command.
            this.UI.SetTunnelServiceUri(Config.TunnelServiceUri);

            return true;
        }

        /// <summary>
        /// Template overload: there is no discovery, so Config and Domain stay null and only the
        /// tunnel client is created.
        /// </summary>
        public HttpResponseModel<StringResponse> InitDomain(string tunnelServiceUriTemplate)
        {
            this.Reset();

            this.Config = null;
            this.Domain = null;

            string tunnelServiceUri = tunnelServiceUriTemplate;

            if (tunnelServiceUri.Contains("%localip%"))
            {
                string? localIp = Obvino.Shared.Core.NetworkUtils.GetLocalIPAddress()?.ToString();
                if (string.IsNullOrWhiteSpace(localIp))
                {
                    return ErrorStringResponse($"Cannot determine local IP address which is needed to calculate TunnelServiceUri based on the template '{tunnelServiceUriTemplate}'");
                }
                tunnelServiceUri = tunnelServiceUri.Replace("%localip%", localIp);
            }
            this.TunnelClient = new TunnelClient(tunnelServiceUri, AppName, ZenvafenTunnelProtocol.DirectionCA2MA, CookieProvider);
            // Here there is no configuration to fall back on, so the session ApiKey is used even
            // when it is null.
            this.TunnelClient.ApiKey = this.ApiKey;

            return SuccessStringResponse();
        }

        /// <summary>
        /// Precedence: a nonblank domain goes through discovery; otherwise a nonblank template is
        /// expanded; otherwise discovery runs against a fixed default domain. A failure on the
        /// chosen path is returned without trying the next option. ApiKey is stored first so that
        /// either InitDomain overload can read it.
        /// </summary>
        public async Task<HttpResponseModel<StringResponse>> InitFromConfigAsync(
                                string? tunnelServiceDomain,
                                string? tunnelServiceUriTemplate,
                                string? apiKey = null)
        {
            ApiKey = apiKey;
            if (!string.IsNullOrWhiteSpace(tunnelServiceDomain))
            {
                HttpResponseModel<ZenvafenDiscoveryResponse> httpResponse = await DiscoveryClient.Instance.GetDomainZenvafenConfigurationAsync(tunnelServiceDomain);
                if (httpResponse.IsSuccess())
                {
                    return InitDomain(httpResponse.Data.ZenvafenConfiguration)
                           ? SuccessStringResponse()
                           : ErrorStringResponse($"Discovery successful for domain='{tunnelServiceDomain}' but then Init failed - should never happen");
                }

                return ErrorResponse<StringResponse>(httpResponse);
            }

            if (!string.IsNullOrWhiteSpace(tunnelServiceUriTemplate))
            {
                HttpResponseModel<StringResponse> httpResponse = InitDomain(tunnelServiceUriTemplate);
                if (httpResponse.IsSuccess())
                {
                    return SuccessStringResponse();
                }
                return ErrorResponse<StringResponse>(httpResponse);
            }

            // Default domain, used when the caller supplies neither a domain nor a template.
            tunnelServiceDomain = "tunnel-service.example";
            if (!string.IsNullOrWhiteSpace(tunnelServiceDomain))
            {
                HttpResponseModel<ZenvafenDiscoveryResponse> httpResponse = await DiscoveryClient.Instance.GetDomainZenvafenConfigurationAsync(tunnelServiceDomain);
                if (httpResponse.IsSuccess())
                {
                    return InitDomain(httpResponse.Data.ZenvafenConfiguration)
                           ? SuccessStringResponse()
                           : ErrorStringResponse($"Discovery successful for domain='{tunnelServiceDomain}' but then Init failed - should never happen");
                }

                return ErrorResponse<StringResponse>(httpResponse);
            }

            return ErrorResponse<StringResponse>($"code cannot reach here");
        }

        /// <summary>
        /// Only the endpoint state is cleared. CommandCount, ApiKey and QrCommandStatus stay as
        /// they are, so a re-initialized context still refuses pairing and switching after
        /// successful commands.
        /// </summary>
        public void Reset()
        {
            Domain = null;
            Config = null;
            TunnelClient = null;
        }

        /// <summary>
        /// With ConditionalAttribute, calls to this method and the evaluation of their arguments
        /// are dropped from builds that do not define DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        public void LogDebug(string message)
        {
            Console.WriteLine(DateTime.Now.ToString() + " - " + message);
        }

        /// <summary>
        /// Order matters: the status is reset, the tunnel client's application state is
        /// initialized, the stored receiver key is loaded while switching is still allowed, and the
        /// QR code is shown. The flow then waits for a result, and the QR window is hidden once it
        /// returns, whether it succeeded or failed.
        /// </summary>
        public async Task<HttpResponseModel<TypedMessage>> ExecuteQrCommandAsync(string qrCommand, ProtoBase request)
        {
            QrCommandStatus = QrCommandStatus.None;

            TunnelClient.InitClientApplication();

            // Before any successful command, the most recently saved key is loaded from the
            // provider. After that, the key already in use is kept.
            if (this.CanSwitchPubKey)
            {
                InitClientApplicationWithMostRecentReceiverKey();
            }

            UI.SetTunnelServiceUri(TunnelClient.BaseUrl);

            // The QR string is built from the command name, for example "keyop" from KeyOpAsync.
            string qrString = TunnelClient.GetQrString(qrCommand);
            await UI.ShowQrCodeWindowAsync("SessionId not used", qrString);

            HttpResponseModel<TypedMessage> result = await MainFlowAsync(request);

            UI.HideQrCodeWindow(string.Empty);

            return result;
        }

        /// <summary>
        /// Pairing runs first if there is no receiver key. A payload reply ends the loop and
        /// increments CommandCount. A switch request is honored once per call. If the proposed key
        /// id is not stored locally, the flow sends SWITCH_PUBKEY_REJECTED and pairs anew, also at
        /// most once. The next pass resends the same request.
        /// </summary>
        public async Task<HttpResponseModel<TypedMessage>> MainFlowAsync(ProtoBase request)
        {
            TimeoutMs = 120 * 1000;

            bool switchAllowed = true;
            bool pairingAllowed = true;

            // ReceiverAsym is null when the provider had no most recent key id or that id did not
            // resolve, or after a failed pairing.
            if (TunnelClient.ReceiverAsym == null)
            {
                // The message has an empty body; the message type alone carries the request.
                TypedMessage pairingRequestedMessage = TypedMessage.Create(TunnelMessageType.PAIRING_REQUESTED_CA, new byte[] { });
                HttpResponseModel<TypedMessage> httpResponse = await PairingFlowAsync(requestFromMobileApp: null, pairingRequestedMessage);
                if (httpResponse.IsError())
                {
                    return ErrorResponse<TypedMessage>(httpResponse);
                }
            }

            // A second switch request returns an error because switchAllowed is cleared on the
            // first. The request is therefore sent at most twice per call.
            while (true)
            {
                HttpResponseModel<MsgHelper> msgResult = await GetPayloadFlowAsync(request, TimeoutMs);
                if (msgResult.IsError())
                {
                    return ErrorResponse<TypedMessage>(msgResult);
                }

                MsgHelper msg = msgResult.Data;
                if (msg.IsPayload)
                {
                    CommandCount++;
                    return SuccessResponse(msg.TypedMessage);
                }

                if (msg.IsSwitchRequested)
                {
                    // After a successful command the switch is refused outright, matching the gate
                    // in PairingFlowAsync.
                    if (!CanSwitchPubKey)
                    {
                        return LoggedError($"Cannot SWITCH to another PubKey b/c in this session we have already performed {CommandCount} successful operations with the existing PubKey. If you still want to switch, please close and re-open this application to start a new session.");
                    }

                    if (!switchAllowed)
                    {
                        return LoggedError($"Switching Public Key has been requested more than once.");
                    }

                    switchAllowed = false;

                    // The switch request yields a key id, which SwitchPubKey looks up in the local
                    // provider.
                    string switchPubKeyRequest = msg.GetSwitchPubKeyRequest();
                    // Falling back to pairing clears the receiver key, and on success stores the
                    // newly paired key before the loop resends.
                    if (!SwitchPubKey(switchPubKeyRequest))
                    {
                        if (!pairingAllowed)
                        {
                            return LoggedError($"Pairing has been requested more than once.");
                        }
                        pairingAllowed = false;

                        TypedMessage pairingRequestedMessage = TypedMessage.Create(TunnelMessageType.SWITCH_PUBKEY_REJECTED, new byte[] { });
                        HttpResponseModel<TypedMessage> httpResponse = await PairingFlowAsync(requestFromMobileApp: null, pairingRequestedMessage);
                        if (httpResponse.IsError())
                        {
                            return LoggedError(httpResponse.Message);
                        }
                    }

                    // loop again
                    continue;
                }

                // A null error message becomes an empty string.
                if (msg.IsError)
                {
                    return LoggedError(msg.ErrorMessage ?? "");
                }

                // Reached when the reply is neither a payload, a switch request nor an error.
                return LoggedError($"unexpected error while trying to process command result message");
            }
        }

        /// <summary>
        /// Only converts the message into an error response; nothing else is done with it here.
        /// </summary>
        public HttpResponseModel<TypedMessage> LoggedError(string errorMessage)
        {
            return ErrorResponse<TypedMessage>(errorMessage);
        }

        /// <summary>
        /// Passes the request and timeout to the tunnel, which encrypts, sends, polls and decrypts.
        /// An error is re-typed, and on success the message helper is returned as is.
        /// </summary>
        public async Task<HttpResponseModel<MsgHelper>> GetPayloadFlowAsync(ProtoBase request, int timeoutMs)
        {
            HttpResponseModel<MsgHelper> result = await TunnelClient.EncryptSendPollDecrypt(request, timeoutMs);
            if (result.IsError())
            {
                return ErrorResponse<MsgHelper>(result);
            }

            return SuccessResponse(result.Data);
        }

        /// <summary>
        /// Refused after any successful command. If no pairing request is given, messageToMobileApp
        /// is sent and a pairing reply is awaited. The user must then type the code shown by the
        /// mobile app; only an exact match accepts its public key, which is saved and made the most
        /// recent key.
        /// </summary>
        public async Task<HttpResponseModel<TypedMessage>> PairingFlowAsync(PairingRequest? requestFromMobileApp, TypedMessage? messageToMobileApp)
        {
            if (!CanPair)
            {
                return ErrorResponse<TypedMessage>($"Cannot PAIR with another PubKey b/c in this session we have already performed {CommandCount} successful operations with the existing PubKey. If you still want to pair, then close and re-open this application to start a new session.");
            }

            // The receiver key is cleared before anything can fail, so any failure below leaves
            // the tunnel without a receiver key and the next MainFlowAsync pairs again.
            TunnelClient.ReceiverAsym = null;

            PairingRequest? pairingRequest = requestFromMobileApp;

            if (pairingRequest == null)
            {
                // Polls with the session TimeoutMs, which MainFlowAsync has just reset to two
                // minutes.
                HttpResponseModel<MsgHelper> msgResult = await TunnelClient.EncryptSendPollDecryptTypedMessage(messageToMobileApp, TimeoutMs);
                if (msgResult.IsError())
                {
                    return ErrorResponse<TypedMessage>(msgResult);
                }

                MsgHelper msg = msgResult.Data;
                if (msg.IsError)
                {
                    return ErrorResponse<TypedMessage>("Expected Pairing information from MA but received this error: " + msg.ErrorMessage);
                }

                // Any reply other than a pairing request from the other side counts as a decline.
                if (!msg.IsPairingRequestedByMa)
                {
                    return ErrorResponse<TypedMessage>("Mobile Application declined our PAIRING request");
                }

                pairingRequest = msg.GetPairingRequest();
            }

            HttpResponseModel<StringResponse> userInput = await UI.GetUserInputAsync("pairing-code");
            if (userInput.IsError())
            {
                return ErrorResponse<TypedMessage>(userInput);
            }

            string pairingCode = userInput.Data.StringValue;
            // String != is an ordinal, case-sensitive comparison, so "ab12" does not match "AB12",
            // and surrounding spaces also cause a mismatch.
            if (pairingCode != pairingRequest.PairingCode)
            {
                return ErrorResponse<TypedMessage>($"Invalid Pairing Code! Your code ('{pairingCode}') is not matching the code from Mobile Application ('{pairingRequest.PairingCode}')");
            }

            // Saving the key and setting it as most recent lets a later session load it through
            // InitClientApplicationWithMostRecentReceiverKey without pairing again.
            TunnelClient.ReceiverAsym = new AsymKeyItem(pairingRequest.PubKey);
            AsymKeyItemProvider.SaveAsymKeyItem(TunnelClient.ReceiverAsym);
            AsymKeyItemProvider.SetMostRecentKeyId(TunnelClient.ReceiverAsym.KeyHashId);

            return SuccessResponse<TypedMessage>(null); // no actual value to return, the error handling has been done inside the pairing process
        }

        /// <summary>
        /// Throws once commands have succeeded, so callers check CanSwitchPubKey first, as
        /// ExecuteQrCommandAsync does. A blank stored id gives a null receiver key, which makes
        /// MainFlowAsync start pairing.
        /// </summary>
        public void InitClientApplicationWithMostRecentReceiverKey()
        {
            if (!CanSwitchPubKey)
            {
                throw new ApplicationException($"Called InitCaWithMostRecentReceiverKey() but CanSwitchPubKey == false , this should not happen");
            }

            string mostRecentKeyId = AsymKeyItemProvider.GetMostRecentKeyId();
            TunnelClient.ReceiverAsym = string.IsNullOrWhiteSpace(mostRecentKeyId) ? null : AsymKeyItemProvider.Get(mostRecentKeyId);
        }

        /// <summary>
        /// Returns false without touching the current receiver key when the provider has no key for
        /// the id. On success the key becomes the receiver key and the most recent one.
        /// </summary>
        public bool SwitchPubKey(string proposedKeyId)
        {
            AsymKeyItem receiverAsym = AsymKeyItemProvider.Get(proposedKeyId);

            if (receiverAsym == null)
            {
                return false;
            }

            TunnelClient.ReceiverAsym = receiverAsym;
            AsymKeyItemProvider.SetMostRecentKeyId(TunnelClient.ReceiverAsym.KeyHashId);
            return true;
        }

        /// <summary>
        /// Runs the "keyop" QR command and parses the returned message bytes into a KeyOpResponse.
        /// On error only the message text is kept.
        /// </summary>
        public async Task<HttpResponseModel<KeyOpResponse>> KeyOpAsync(KeyOpRequest request)
        {
            HttpResponseModel<TypedMessage> httpResponse = await ExecuteQrCommandAsync("keyop", request);
            if (httpResponse.IsError())
            {
                return ErrorResponse<KeyOpResponse>(httpResponse.Message);
            }

            KeyOpResponse keyOpResponse = KeyOpResponse.Create(httpResponse.Data.MessageBytes);
            return new HttpResponseModel<KeyOpResponse> { Data = keyOpResponse };
        }

        #region Container API wrappers

        /// <summary>
        /// Cancels the tunnel client's pending request, such as an ongoing QR-code poll, and
        /// returns its result.
        /// </summary>
        public bool CancelQrCodePolling()
        {
            return TunnelClient.CancelRequest();
        }

        /// <summary>
        /// A Guid's 16 bytes in Base64 give 24 characters, the last two being "==" padding.
        /// </summary>
        public string GetNewGuid64()
        {
            return Convert.ToBase64String(Guid.NewGuid().ToByteArray());
        }

        /// <summary>
        /// Associated data for a DEK: the KEK name is left empty and the creation time is truncated
        /// to minutes. Items are copied in the dictionary's enumeration order.
        /// </summary>
        public AssociatedDataDek GetAssociatedDataDek(Dictionary<string, string> associatedDataItems, string dekId = "", int topLevelKey = 0)
        {
            AssociatedDataDek adDek = new AssociatedDataDek();
            adDek.AppName = AppName;
            adDek.KekName = string.Empty;
            adDek.Created = SharedUtils.GetTimestampNowTruncatedToMinutes();
            adDek.DekId = dekId;
            adDek.TopLevelKey = topLevelKey;

            foreach (var item in associatedDataItems)
            {
                adDek.AssociatedDataItems.Add(new AssociatedDataItem { Key = item.Key, Value = item.Value });
            }

            return adDek;
        }

        /// <summary>
        /// The payload's associated data holds only the app name and the DEK id, not the associated
        /// data items.
        /// </summary>
        public AssociatedData GetAssociatedDataForPayload(AssociatedDataDek adDek)
        {
            return AssociatedData.Create(AssociatedDataPayload.Create(AppName, adDek.DekId));
        }

        /// <summary>
        /// Sends one Encrypt item per wrapper, each requesting a new key, and records per-item
        /// errors on wrapper.Status. The whole call fails early only when the key operation
        /// round-trip itself fails. Otherwise a nonzero error count turns the final result into an
        /// error.
        /// </summary>
        public async Task<ResponseModel> WrapNewPayload(IEnumerable<WrapperBase> wrappersEnumerable)
        {
            // The list is materialized once so that the Index sent for each item maps back to
            // wrappers[Index] after the response.
            List<WrapperBase> wrappers = wrappersEnumerable.ToList();

            KeyOpRequest request = new KeyOpRequest
            {
                AppName = AppName
            };

            for (int i = 0; i < wrappers.Count; i++)
            {
                WrapperBase wrapper = wrappers[i];
                KeyOpRequestItem requestItem = new KeyOpRequestItem
                {
                    Index = i,
                    KeyOp = KeyOp.Encrypt,

                    NewAssociatedDataBytes = wrapper.GetAssociatedData2().ToByteString(),
                    NewDekId = wrapper.GetImmutableDekId(),
                    NewTopLevelKey = wrapper.GetImmutableTopLevelKey(),

                    NewKeyRequest = true,
                    OldKeyRequest = false,
                };
                request.Items.Add(requestItem);
            }

            HttpResponseModel<KeyOpResponse> response = await KeyOpAsync(request);
            if (response.IsError())
            {
                return ErrorResponse(response.Message);
            }

            int cntErrors = 0;
            int cntTotal = 0;

            foreach (var responseItem in response.Data.Items)
            {
                ++cntTotal;
                // The wrapper is chosen by the Index in the response, not by response order. For
                // example, an item with Index 2 updates the third wrapper.
                WrapperBase wrapper = wrappers[responseItem.Index];

                if (responseItem.IsError())
                {
                    wrapper.Status = ErrorResponse($"ZENVAFEN mobile app has returned Error for this item: '{responseItem.ErrorMessage}'. Item's Index='{responseItem.Index}'");
                    ++cntErrors;
                }
                else
                {
                    // The plaintext new key stays on the wrapper, so a later WrapUpdatedPayload
                    // sees the DEK as open.
                    wrapper.DEK = responseItem.NewUnwrappedKey;

                    // CPU-bound serialization and encryption run on the thread pool.
                    byte[] payload = await Task.Run(() =>
                    {
                        return wrapper.GetPayloadMessageBytes();  // this is the main payload message which data the outside client wants to encrypt 
                    });

                    // The envelope takes its identity data, associated data and wrapped key from
                    // the response, not from the request.
                    ZenvafenEnvelope envelope = new ZenvafenEnvelope
                    {
                        IdentityDataBytes = responseItem.IdentityDataBytes,
                        AssociatedDataBytes = responseItem.NewAssociatedDataBytes,
                        EncryptedDek = responseItem.NewWrappedKey
                    };
                    // UnwrapPayload passes the same envelope's IdBytes to SymDecrypt.
                    envelope.EncryptedPayload = await Task.Run(() =>
                    {
                        return CryptoUtils.SymEncrypt(payload, wrapper.DEK, envelope.IdBytes);
                    });

                    wrapper.ZenvafenEnvelope = envelope;
                    wrapper.Status = SuccessResponse();
                }
            }

            // cntTotal counts response items, which may differ from the number of wrappers.
            if (cntErrors == 0)
            {
                return SuccessResponse();
            }

            // For example, one failed item out of three gives "Encountered 1 errors while
            // processing 3 envelope wrappers".
            return ErrorResponse($"Encountered {cntErrors} errors while processing {cntTotal} envelope wrappers");
        }

        /// <summary>
        /// For each wrapper, parses its envelope, checks identity, compares the envelope's
        /// associated data with the data's, and lets RequestHelper decide whether the mobile app is
        /// needed and with which KeyOp. Only those wrappers are sent, in one request or none at
        /// all. Every wrapper then takes its response values and is re-encrypted if its payload
        /// changed.
        /// </summary>
        public async Task<ResponseModel> WrapUpdatedPayload(IEnumerable<WrapperBase> wrappersEnumerable)
        {
            List<WrapperBase> wrappers = wrappersEnumerable.ToList();

            KeyOpRequest request = new KeyOpRequest
            {
                AppName = AppName
            };

            List<WrapperBase> sentToMobileApp = new List<WrapperBase>();

            for (int i = 0; i < wrappers.Count; i++)
            {
                WrapperBase wrapper = wrappers[i];

                // We are parsing this one (we are focused here on the data that has been seen outside and can be tampered with, this is a caller and has access to client application's  memory)
                wrapper.IDPAY = wrapper.ZenvafenEnvelope.GetIdentityData();
                wrapper.ADFromEnvelope = wrapper.ZenvafenEnvelope.GetAssociatedData2();

                wrapper.ADFromData = wrapper.GetAssociatedData2();
                // Fields named as carried over are copied from the envelope's associated data into
                // the data's before the comparison below.
                wrapper.ADFromData.CopyCarriedOverFields(wrapper.ADFromEnvelope);

                string invalidIdentityInfo;
                if (!wrapper.IsValidIdentityData(out invalidIdentityInfo))
                {
                    // One wrapper with invalid identity aborts the whole batch before any request
                    // is sent. Earlier wrappers keep the parsed fields already set on them.
                    return ErrorResponse(invalidIdentityInfo);
                }

                // let's see if the caller has done something with the 'outside' AD
                string differenceInItems = wrapper.ADFromEnvelope.DifferenceWith(wrapper.ADFromData);
                // An empty difference string means unmodified.
                wrapper.IsModifiedAssociatedData = differenceInItems != string.Empty;

                RequestHelper decider = new RequestHelper();
                decider.IsModifiedPayload = wrapper.IsModifiedPayload;
                decider.IsModifiedAssociatedData = wrapper.IsModifiedAssociatedData;
                decider.GenerateNewDekOnModifiedPayload = wrapper.GenerateNewDekOnModifiedPayload;
                decider.IsDekOpen = wrapper.DEK != null;
                // Inputs to the decision are: payload modified, associated data modified, the
                // policy on new DEKs for modified payloads, and whether a DEK is already in
                // memory.
                decider.Calculate();

                if (decider.NeedsMobileApp)
                {
                    KeyOpRequestItem requestItem = new KeyOpRequestItem
                    {
                        Index = i,
                        KeyOp = decider.KeyOp,

                        IdentityDataBytes = wrapper.ZenvafenEnvelope.IdentityDataBytes,
                        OldAssociatedDataBytes = wrapper.ZenvafenEnvelope.AssociatedDataBytes,
                        NewAssociatedDataBytes = wrapper.ADFromData.ToByteString(), // if the client did not modify AD then this is identical to 'old'
                        OldWrappedKey = wrapper.ZenvafenEnvelope.EncryptedDek,

                        NewKeyRequest = decider.NeedsNewKey,
                        OldKeyRequest = decider.NeedsOldKey
                    };
                    request.Items.Add(requestItem);
                    // Only wrappers added here expect a response item later.
                    sentToMobileApp.Add(wrapper);
                }
            }

            HttpResponseModel<KeyOpResponse>? response = null;

            // When no wrapper needs the mobile app, no QR command runs and response stays null.
            if (request.Items.Count > 0)
            {
                response = await KeyOpAsync(request);
                if (response.IsError())
                {
                    return ErrorResponse(response.Message);
                }
            }

            int cntErrors = 0;
            int cntTotal = 0;

            for (int i = 0; i < wrappers.Count; i++)
            {
                WrapperBase wrapper = wrappers[i];
                ++cntTotal;

                if (sentToMobileApp.Contains(wrapper))
                {
                    // The item is found by Index equal to this loop position, the same Index set
                    // when the request was built. A missing item counts as an error.
                    KeyOpResponseItem keyOpResponseItem = response.Data.Items.Where(item => item.Index == i).FirstOrDefault();
                    if (keyOpResponseItem == null || keyOpResponseItem.IsError())
                    {
                        wrapper.Status = ErrorResponse($"ZENVAFEN mobile app has returned Error for this item: '{keyOpResponseItem?.ErrorMessage}'. Item's Index='{keyOpResponseItem?.Index}'");
                        ++cntErrors;
                        continue;
                    }

                    // The envelope's wrapped key and associated data are replaced with the values
                    // the response returns.
                    wrapper.ZenvafenEnvelope.EncryptedDek = keyOpResponseItem.NewWrappedKey;
                    wrapper.ZenvafenEnvelope.AssociatedDataBytes = keyOpResponseItem.NewAssociatedDataBytes;
                    // For Rewrap, a new plaintext key takes precedence over the old one; if
                    // neither is returned, the DEK already in memory stays.
                    if (keyOpResponseItem.KeyOp == KeyOp.Rewrap)
                    {
                        if (keyOpResponseItem.NewUnwrappedKey != null)
                        {
                            wrapper.DEK = keyOpResponseItem.NewUnwrappedKey;
                        }
                        else if (keyOpResponseItem.OldUnwrappedKey != null)
                        {
                            wrapper.DEK = keyOpResponseItem.OldUnwrappedKey;
                        }
                    }
                }

                // Wrappers not sent also reach here. A modified payload is re-encrypted with
                // whatever DEK the wrapper now holds.
                if (wrapper.IsModifiedPayload)
                {
                    if (wrapper.DEK == null)
                    {
                        wrapper.Status = ErrorResponse($"Unexpected Error - payload has been modified, but we dont have the DEK to re-encrypt payload - must be a bug");
                        ++cntErrors;
                        continue;
                    }

                    await Task.Run(() =>
                    {
                        // re-encrypt because the caller has modified the payload
                        wrapper.ZenvafenEnvelope.EncryptedPayload = CryptoUtils.SymEncrypt(wrapper.GetPayloadMessageBytes(), wrapper.DEK, wrapper.ZenvafenEnvelope.IdBytes);
                    });
                }

                // Unmodified wrappers that were not sent are also marked successful.
                wrapper.Status = SuccessResponse();
            }

            if (cntErrors == 0)
            {
                return SuccessResponse();
            }

            return ErrorResponse($"Encountered {cntErrors} errors while processing {cntTotal} envelope wrappers");
        }


        /// <summary>
        /// Unwrap checks every wrapper before sending: invalid identity or any difference in
        /// associated data items aborts the whole batch. It then requests only the old key for each
        /// item, decrypts each payload locally and hands the result to the wrapper. A nonblank
        /// string from SetPayload marks that item as failed.
        /// </summary>
        public async Task<ResponseModel> UnwrapPayload(IEnumerable<WrapperBase> wrappersEnumerable)
        {
            List<WrapperBase> wrappers = wrappersEnumerable.ToList();

            KeyOpRequest request = new KeyOpRequest
            {
                AppName = AppName
            };

            for (int i = 0; i < wrappers.Count; i++)
            {
                WrapperBase wrapper = wrappers[i];

                // We are parsing this one (we are focused here on the data that has been seen outside and can be tampered with, this is a caller and has access to client application's  memory)
                wrapper.ADFromData = wrapper.GetAssociatedData2();

                wrapper.ADFromEnvelope = wrapper.ZenvafenEnvelope.GetAssociatedData2();
                wrapper.IDPAY = wrapper.ZenvafenEnvelope.GetIdentityData();

                string invalidIdentityInfo;
                if (!wrapper.IsValidIdentityData(out invalidIdentityInfo))
                {
                    return ErrorResponse(invalidIdentityInfo);
                }

                // Only differences in items count here, through DifferenceInItemsWith rather than
                // the DifferenceWith used in the update path.
                string differenceInItems = wrapper.ADFromEnvelope.DifferenceInItemsWith(wrapper.ADFromData);
                if (differenceInItems != string.Empty)
                {
                    return ErrorResponse($"Invalid ZenvafenEnvelope - Associated Data from envelope are not matching with the real data: {differenceInItems}");
                }

                KeyOpRequestItem requestItem = new KeyOpRequestItem
                {
                    Index = i,
                    KeyOp = KeyOp.Decrypt,

                    IdentityDataBytes = wrapper.ZenvafenEnvelope.IdentityDataBytes,
                    OldAssociatedDataBytes = wrapper.ZenvafenEnvelope.AssociatedDataBytes,
                    OldWrappedKey = wrapper.ZenvafenEnvelope.EncryptedDek,

                    NewKeyRequest = false,
                    OldKeyRequest = true
                };
                request.Items.Add(requestItem);
            }

            HttpResponseModel<KeyOpResponse> response = await KeyOpAsync(request);
            if (response.IsError())
            {
                return ErrorResponse(response.Message);
            }

            int cntErrors = 0;
            int cntTotal = 0;

            foreach (var responseItem in response.Data.Items)
            {
                ++cntTotal;
                WrapperBase wrapper = wrappers[responseItem.Index];

                if (responseItem.IsError())
                {
                    wrapper.Status = ErrorResponse($"ZENVAFEN mobile app has returned Error for this item: '{responseItem.ErrorMessage}'. Item's Index='{responseItem.Index}'");
                    ++cntErrors;
                }
                else
                {
                    // The plaintext DEK is kept on the wrapper, so a later WrapUpdatedPayload can
                    // re-encrypt without asking for the key again.
                    wrapper.DEK = responseItem.OldUnwrappedKey;

                    TypedMessage decryptedPayload = await Task.Run(() =>
                    {
                        return TypedMessage.Create(CryptoUtils.SymDecrypt(wrapper.ZenvafenEnvelope.EncryptedPayload, wrapper.DEK, wrapper.ZenvafenEnvelope.IdBytes));
                    });

                    // SetPayload returns a blank string when the decrypted message fits the
                    // wrapper, and an explanation otherwise.
                    string invalidMessageFormatInfo = wrapper.SetPayload(decryptedPayload);
                    if (!string.IsNullOrWhiteSpace(invalidMessageFormatInfo))
                    {
                        wrapper.Status = ErrorResponse(invalidMessageFormatInfo);
                        ++cntErrors;
                    }
                    else
                    {
                        wrapper.Status = SuccessResponse();
                    }
                }
            }

            if (cntErrors == 0)
            {
                return SuccessResponse();
            }

            return ErrorResponse($"Encountered {cntErrors} errors while processing {cntTotal} envelope wrappers");
        }

        /// <summary>
        /// Each single-wrapper overload wraps its argument in a one-element list. The per-item
        /// result ends up in wrapper.Status, beside the aggregate response returned here.
        /// </summary>
        public async Task<ResponseModel> WrapNewPayload(WrapperBase wrapper)
        {
            return await WrapNewPayload(new List<WrapperBase> { wrapper });
        }

        public async Task<ResponseModel> WrapUpdatedPayload(WrapperBase wrapper)
        {
            return await WrapUpdatedPayload(new List<WrapperBase> { wrapper });
        }

        public async Task<ResponseModel> UnwrapPayload(WrapperBase wrapper)
        {
            return await UnwrapPayload(new List<WrapperBase> { wrapper });
        }

        #endregion
    }
}

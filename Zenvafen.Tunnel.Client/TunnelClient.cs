/*
 * Runs one end of an encrypted message tunnel through a relay server. Each outgoing TypedMessage
 * is encrypted with the peer's public key when one is known, and is then always encrypted with the
 * shared session key under associated data that binds direction, message number and protocol
 * version. InitClientApplication creates the session key and its own key pair and publishes them
 * through GetQrString. InitMobileApplication takes them from a QrCommand, and on the
 * DirectionMA2CA side the peer's public key is then learned from tunnel responses and checked
 * against the QR hash. Every send and poll passes through SendPollWithCurrentMessageNumber, and
 * decryptable responses then pass through DecryptIncoming, which pins the peer protocol version
 * for the session.
 */
using System;
using System.Threading.Tasks;
using Obvino.Common.Client.Api;
using Obvino.Common.Client.Cookie;
using Obvino.Common.Crypto;
using Obvino.Models.Data;
using Obvino.Models.Http;
using Obvino.Proto;
using Obvino.Common.Proto.Crypto;
using Zenvafen.Client.Api;
using Zenvafen.Tunnel.Shared.Models;
using static Obvino.Common.Crypto.CryptoUtils;
using System.Text;
using Zenvafen.Tunnel.Shared;
using System.Net.Http;

namespace Zenvafen.Tunnel.Client
{
    /// <summary>
    /// Type tags for TypedMessage; in this class PAYLOAD marks plain application data and
    /// ASYM_ENCRYPTED marks a wrapper whose bytes are an asymmetrically encrypted inner
    /// TypedMessage.
    /// </summary>
    public class TunnelMessageType
    {
        public static string PAYLOAD = "Payload";
        public static string ASYM_ENCRYPTED = "AEBKID";
        public static string SWITCH_PUBKEY_REQUESTED = "SwitchPubKey-Requested";
        public static string SWITCH_PUBKEY_REJECTED = "SwitchPubKey-Rejected";
        public static string PAIRING_REQUESTED_MA = "Pairing-Requested-MA";
        public static string PAIRING_REQUESTED_CA = "Pairing-Requested-CA";
        public static string PAIRING_ACCEPTED = "Pairing-Accepted";
    }
    /// <summary>
    /// State is per session: SessionKey, both key items, TunnelHashId and the two message counters
    /// must all belong to the same tunnel before any encrypt, send or decrypt call.
    /// </summary>
    public class TunnelClient : ZenvafenApiClient
    {
        // Client protocol version constants for negotiation
        public const string ClientProtocolVersion = "1.0.0";

        /// <summary>
        /// Used only for polls longer than 10 seconds (see GetHttpClient); shorter or negative
        /// timeouts pass null so the base client's default is used.
        /// </summary>
        HttpClient? _pollingClient;
        /// <summary>
        /// One-shot flag read by InitMobileApplication: when set, that call keeps the current
        /// counters and clears the flag, so only the next initialisation skips the reset.
        /// </summary>
        public bool DoNotResetMessageNumbers = false;

        /// <summary>
        /// Validates ZENVAFEN Client protocol version compatibility.
        /// Pure delegation to shared validator with client-specific constants.
        /// </summary>
        public static string? ValidateClientProtocolVersion(string? receivedVersion)
        {
            return ZenvafenTunnelProtocol.ValidateVersion(
                "ZENVAFEN Client Protocol", 
                receivedVersion, 
                ClientProtocolVersion,
                true);
        }

        /// <summary>
        /// Validates ZENVAFEN Server protocol version from a tunnel response.
        /// </summary>
        public static string? ValidateServerProtocolVersion(string? receivedVersion)
        {
            return ZenvafenTunnelProtocol.ValidateServerProtocolVersion(receivedVersion);
        }

        // Public communication parameters
        public string Direction { get; }
        /// <summary>
        /// Direction on which the peer sends; any Direction other than DirectionMA2CA maps to
        /// DirectionMA2CA, so the AEAD of incoming data matches the sender's own Direction.
        /// </summary>
        public string ReceivingDirection => Direction == ZenvafenTunnelProtocol.DirectionMA2CA ? ZenvafenTunnelProtocol.DirectionCA2MA : ZenvafenTunnelProtocol.DirectionMA2CA;

        /// <summary>
        /// Symmetric key shared by both ends, either generated in InitRandomSenderKeys or read from
        /// the QR command; every message layer is encrypted with it.
        /// </summary>
        public CryptoKey SessionKey { get; set; }

        /// <summary>
        /// Own key pair; incoming double-encrypted messages are expected to be encrypted to its
        /// public key, so DoubleDecrypt uses it as the decryption key.
        /// </summary>
        public AsymKeyItem SenderAsym { get; set; }
        /// <summary>
        /// Peer public key; while null, outgoing messages get only the symmetric layer.
        /// </summary>
        public AsymKeyItem? ReceiverAsym { get; set; }
        public string SenderPubKey => SenderAsym.PubKeyString;
        /// <summary>
        /// Sent with every request; set only in InitRandomSenderKeys.
        /// </summary>
        public byte[] SenderPubKeyBytes { get; set; }
        /// <summary>
        /// Hash of the client-side public key bytes; identifies the tunnel on the server and lets
        /// the other side verify the public key it later receives.
        /// </summary>
        public string TunnelHashId { get; set; }
        public System.Text.Json.JsonSerializerOptions JsonOptions { get; set; }
        /// <summary>
        /// Number of the last outgoing message; each send increments it first, so the first message
        /// after a reset carries 1.
        /// </summary>
        public int MessageNumber { get; set; } = 0;
        /// <summary>
        /// Lowest response number still accepted; after a response numbered n it becomes n + 1.
        /// </summary>
        public int ExpectedResponseNumber { get; set; } = 1;
        /// <summary>
        /// A null direction defaults to DirectionCA2MA; the base URL is passed as null and can be
        /// set later, for example from a QR command.
        /// </summary>
        public TunnelClient(string direction, string appName, ICookieProvider cookieProvider) : base(null, appName, cookieProvider)
        {
            Direction = direction ?? ZenvafenTunnelProtocol.DirectionCA2MA;
            InitPollingClient();
            InitJsonOptions();
        }

        /// <summary>
        /// Same as the other constructor but with an explicit base URL.
        /// </summary>
        public TunnelClient(string baseUrl, string appName, string direction, ICookieProvider cookieProvider) : base(baseUrl, appName, cookieProvider)
        {
            Direction = direction ?? ZenvafenTunnelProtocol.DirectionCA2MA;
            InitPollingClient();
            InitJsonOptions();
        }
        /// <summary>
        /// Case-insensitive property names let JSON with differently cased keys still bind to the
        /// source-generated tunnel types.
        /// </summary>
        private void InitJsonOptions()
        {
            JsonOptions = new System.Text.Json.JsonSerializerOptions
            {
                TypeInfoResolver = TunnelClientJsonContext.Default,
                PropertyNameCaseInsensitive = true
            };
        }

        private void InitPollingClient()
        {
            _pollingClient = CommonApiClient.CreateCrossPlatformHttpClient(5, 200);
        }
        /// <summary>
        /// Overrides the base class default port with "5000".
        /// </summary>
        public override string DefaultPort()
        {
            return "5000";
        }
        /// <summary>
        /// SenderAsym must be an existing key item, because this path does not generate keys; the
        /// rest of the session state comes from the QR command.
        /// </summary>
        public void InitMobileApplication(QrCommand qc, AsymKeyItem senderKeyItem)
        {
            SenderAsym = senderKeyItem;
            InitFromQrCommand(qc);
            if (DoNotResetMessageNumbers)
            {
                DoNotResetMessageNumbers = false;
            }
            else
            {
                ResetMessageNumbers();
            }
        }

        /// <summary>
        /// Starts a new session with fresh keys and counters; call it before GetQrString, which
        /// reads SessionKey and TunnelHashId.
        /// </summary>
        public void InitClientApplication()
        {
            InitRandomSenderKeys();
            ResetMessageNumbers();

            // We are starting with a fresh session
            ResetPeerMessageProtocolVersion(null);
        }

        /// <summary>
        /// Restores the initial pair (0, 1) so the first send uses number 1 and any positive
        /// response number is accepted.
        /// </summary>
        private void ResetMessageNumbers()
        {
            MessageNumber = 0;
            ExpectedResponseNumber = 1;
        }

        /// <summary>
        /// TunnelHashId is derived from the new public key bytes, so the other side can check a
        /// public key it later receives against the hash carried in the QR string.
        /// </summary>
        private void InitRandomSenderKeys()
        {
            SessionKey = GetRandomSymKey();
            SenderAsym = new AsymKeyItem(GetRandomAsymCryptoKeyPair(true));
            SenderPubKeyBytes = SenderAsym.KeyPair.PublicKey.GetByteArray();
            TunnelHashId = GetTunnelHashId(SenderPubKeyBytes);
        }

        /// <summary>
        /// Packs server URL, public key hash, base64 session key and protocol version into a
        /// version "2" QR command; the QR string therefore carries the session key itself.
        /// </summary>
        public string GetQrString(string qrCommand)
        {
            var qc = new QrCommand
            {
                QrVer = "2",
                Cmd = qrCommand,
                Server = BaseUrl,
                ClientPubHash = TunnelHashId,
                SessionKey = SessionKey.GetBase64String(),
                ClientProtocolVersion = ClientProtocolVersion
            };
            return qc.ToQrString();
        }

        /// <summary>
        /// Validates the tunnel server URL for safety and correctness. The URL must:
        /// be a syntactically valid absolute URI, use http or https scheme, contain no
        /// user-info component, and contain no fragment. Returns null on success, or a
        /// human-readable error message on failure.
        /// </summary>
        public static string? ValidateTunnelUrl(string url)
        {
            // Null, empty or whitespace-only input is rejected first, before any parsing.
            if (string.IsNullOrWhiteSpace(url))
            {
                return "Tunnel Server URL is empty";
            }
            // Reject characters that strongly suggest query/fragment smuggling BEFORE Uri
            // parsing, because System.Uri happily normalizes them into the URI components.
            if (url.Contains('#') || url.Contains('?') || url.Contains('&'))
            {
                return $"Tunnel Server URL '{url}' contains forbidden characters ('?', '&', '#')";
            }
            // Only absolute URIs pass; a relative path such as "api/x" fails here.
            if (!Uri.TryCreate(url, UriKind.Absolute, out var parsed))
            {
                return $"Tunnel Server URL '{url}' is not a valid URI";
            }
            if (parsed.Scheme != "http" && parsed.Scheme != "https")
            {
                return $"Tunnel Server URL '{url}' has unsupported scheme '{parsed.Scheme}' (only 'http' or 'https' are allowed)";
            }
            if (!string.IsNullOrEmpty(parsed.UserInfo))
            {
                return $"Tunnel Server URL '{url}' contains user-info which is not allowed";
            }
            if (!string.IsNullOrEmpty(parsed.Fragment))
            {
                return $"Tunnel Server URL '{url}' contains a fragment which is not allowed";
            }
            return null;
        }

        /// <summary>
        /// Replaces the URL, session key and tunnel hash with the values from the QR command; the
        /// peer public key is cleared and is learned later in EnsureReceiverPublicKeyForQrV2.
        /// </summary>
        void InitFromQrCommand(QrCommand qc)
        {
            BaseUrl = qc.Server;
            SessionKey = CryptoKey.Create(qc.SessionKey);
            ReceiverAsym = null; // However we do not init receiver key from QR code
            TunnelHashId = qc.ClientPubHash;

            // Reset peer message protocol version tracking to the version provided by the QR code.
            ResetPeerMessageProtocolVersion(qc.ClientProtocolVersion);
        }

        // Track the message protocol version negotiated with the peer for the current session.
        // Derived per-response from MessageSendPollResponse.MessageProtocolVersion. We verify
        // stability within the same session and reset at the start of new sessions (InitClientApplication
        // / InitMobileApplication).
        public string? PeerMessageProtocolVersion { get; private set; }

        // True once the peer version has been pinned, either from the QR code or by the first
        // successfully decrypted response.
        public bool IsPeerMessageProtocolVersionPinned { get; private set; }

        /// <summary>
        /// A null or blank version leaves the session unpinned until the first symmetrically
        /// decrypted response; any other value pins it at once.
        /// </summary>
        void ResetPeerMessageProtocolVersion(string? pinnedVersion)
        {
            PeerMessageProtocolVersion = string.IsNullOrWhiteSpace(pinnedVersion) ? null : pinnedVersion;
            IsPeerMessageProtocolVersionPinned = (PeerMessageProtocolVersion != null);
        }

        /// <summary>
        /// Validates the message protocol version advertised on a completed (non-QR) QrCommand,
        /// e.g. pairing-requested or switch-pubkey-requested. Returns an error message when the
        /// version is missing or incompatible, otherwise null.
        /// </summary>
        public static string? ValidateQrCommandProtocolVersion(QrCommand qc)
        {
            // A null command passes a null version to the validator, so the result depends on how
            // it treats a missing version.
            return ValidateClientProtocolVersion(qc?.ClientProtocolVersion);
        }

        /// <summary>
        /// The number is incremented before encrypting because OutgoingAead reads MessageNumber;
        /// the send helper that follows does not increment again, so the number bound into the AEAD
        /// equals the number sent.
        /// </summary>
        public async Task<HttpResponseModel<MsgHelper>> EncryptSendPollDecrypt(ProtoBase request, int timeoutMs)
        {
            MessageNumber += 1;
            var data = DoubleEncryptPayload(request);
            string payload = data.GetBase64String();
            // Sends and waits for the answer in a single server round trip.
            var pollResult = await SendPollWithCurrentMessageNumber(payload, timeoutMs);
            if (pollResult.IsError())
            {
                return ErrorResponse<MsgHelper>(pollResult);
            }
            // Must run before decryption: on the DirectionMA2CA side it may set ReceiverAsym from
            // the response, or reject a key whose hash does not match.
            var senderKeyResult = EnsureReceiverPublicKeyForQrV2(pollResult.Data);
            if (!string.IsNullOrWhiteSpace(senderKeyResult))
            {
                return CommonContext.ErrorResponse<MsgHelper>(senderKeyResult);
            }
            return DecryptIncoming(pollResult.Data);
        }       
        
        /// <summary>
        /// Same flow as EncryptSendPollDecrypt, but the caller supplies the TypedMessage and its
        /// type tag instead of a PAYLOAD wrapper.
        /// </summary>
        public async Task<HttpResponseModel<MsgHelper>> EncryptSendPollDecryptTypedMessage(TypedMessage request, int timeoutMs)
        {
            MessageNumber += 1;
            var data = DoubleEncryptTypedMessage(request);
            string payload = data.GetBase64String();
            var pollResult = await SendPollWithCurrentMessageNumber(payload, timeoutMs);
            if (pollResult.IsError())
            {
                return ErrorResponse<MsgHelper>(pollResult);
            }
            var senderKeyResult = EnsureReceiverPublicKeyForQrV2(pollResult.Data);
            if (!string.IsNullOrWhiteSpace(senderKeyResult))
            {
                return CommonContext.ErrorResponse<MsgHelper>(senderKeyResult);
            }
            return DecryptIncoming(pollResult.Data);
        }

        // Fire-and-forget send: does not wait for the peer response. Returns the raw send result without
        // decrypting.
        public async Task<HttpResponseModel<MessageSendPollResponse>> EncryptSend(ProtoBase request)
        {
            // A timeout of -1 sends ExpectResponse = false and uses the default HTTP client; the
            // response is not checked for a peer key or decrypted.
            MessageNumber += 1;
            var data = DoubleEncryptPayload(request);
            string payload = data.GetBase64String();
            return await SendPollWithCurrentMessageNumber(payload, -1);
        }

        public async Task<HttpResponseModel<MessageSendPollResponse>> EncryptSendTypedMessage(TypedMessage request)
        {
            MessageNumber += 1;
            var data = DoubleEncryptTypedMessage(request);
            string payload = data.GetBase64String();
            return await SendPollWithCurrentMessageNumber(payload, -1);
        }

        /// <summary>
        /// Polls without sending a payload; MessagePoll goes through MessageSendPoll, which still
        /// increments MessageNumber.
        /// </summary>
        public async Task<HttpResponseModel<MsgHelper>> PollDecrypt(int timeoutMs)
        {
            var pollResult = await MessagePoll(timeoutMs);
            if (pollResult.IsError())
            {
                return ErrorResponse<MsgHelper>(pollResult);
            }
            var senderKeyResult = EnsureReceiverPublicKeyForQrV2(pollResult.Data);
            if (!string.IsNullOrWhiteSpace(senderKeyResult))
            {
                return CommonContext.ErrorResponse<MsgHelper>(senderKeyResult);
            }

            return DecryptIncoming(pollResult.Data);
        }

        // Common incoming-message handling: validate and lock the negotiated message protocol version,
        // then decrypt with the version-bound AEAD. Ensures that every incoming message on an
        // incompatible or mid-session-changed version is rejected with a clear error instead of being
        // silently mis-decrypted.
        HttpResponseModel<MsgHelper> DecryptIncoming(MessageSendPollResponse response)
        {
            // The version comes from the response and is used below both for checks and for the
            // incoming AEAD, so a wrong version also fails decryption.
            string? messageProtocolVersion = response.MessageProtocolVersion;
            string? compatibilityError = ValidateClientProtocolVersion(messageProtocolVersion);
            if (!string.IsNullOrWhiteSpace(compatibilityError))
            {
                return CommonContext.ErrorResponse<MsgHelper>(compatibilityError);
            }
            // For example, once "1.0.0" is pinned, a later response with any other string is
            // rejected before decryption.
            if (IsPeerMessageProtocolVersionPinned && messageProtocolVersion != PeerMessageProtocolVersion)
            {
                return CommonContext.ErrorResponse<MsgHelper>(
                    "ZENVAFEN Client Protocol version of the other side has changed within the same session from " +
                    $"'{PeerMessageProtocolVersion}' to '{Truncate(messageProtocolVersion)}'");
            }

            // A decryption failure is stored inside the MsgHelper as an error; the method still
            // returns a success response that wraps it.
            MsgHelper msgHelper = DoubleDecrypt(
                response.Message,
                response.MessageNumber,
                messageProtocolVersion);

            // Pin the peer protocol version once a message has been decrypted symmetrically,
            // unless it is already pinned.
            if (msgHelper.TypedMessageSym != null && !IsPeerMessageProtocolVersionPinned)
            {
                PeerMessageProtocolVersion = messageProtocolVersion;
                IsPeerMessageProtocolVersionPinned = true;
            }

            // Callers must check the MsgHelper itself for an error, not only this response.
            return CommonContext.SuccessResponse<MsgHelper>(msgHelper);
        }

        /// <summary>
        /// Limits peer-supplied text in error messages: a 100-character value becomes its first 64
        /// characters plus "...".
        /// </summary>
        static string Truncate(string value)
        {
            return value.Length <= 64 ? value : value.Substring(0, 64) + "...";
        }

        /// <summary>
        /// Both ends must build this byte string the same way; for example direction D, message 3
        /// and version "1.0.0" give the UTF-8 bytes of "D:3:1.0.0".
        /// </summary>
        public static byte[] GetTunnelAead(string direction, int messageNumber, string messageProtocolVersion)
        {
            if (string.IsNullOrWhiteSpace(messageProtocolVersion))
            {
                throw new ArgumentException("MessageProtocolVersion is required for tunnel AEAD", nameof(messageProtocolVersion));
            }
            return Encoding.UTF8.GetBytes($"{direction}:{messageNumber}:{messageProtocolVersion}");
        }

        // Convenience wrappers that bind the AEAD to this client's direction, current message number and negotiated protocol version.
        public byte[] OutgoingAead()
        {
            // Uses the local constant version rather than the peer's version, together with the
            // already incremented MessageNumber.
            return GetTunnelAead(Direction, MessageNumber, ClientProtocolVersion);
        }

        public byte[] IncomingAead(int messageNumber, string messageProtocolVersion)
        {
            // The message number and version come from the response, so they must be taken from
            // the same response whose payload is decrypted.
            return GetTunnelAead(ReceivingDirection, messageNumber, messageProtocolVersion);
        }

        public SymEncryptedBytes DoubleEncryptPayload(byte[] data)
        {
            return DoubleEncryptPayload(data, SessionKey, ReceiverAsym, OutgoingAead());
        }

        /// <summary>
        /// Wraps the proto object as a PAYLOAD TypedMessage, then applies both layers with the
        /// current session state.
        /// </summary>
        public SymEncryptedBytes DoubleEncryptPayload(ProtoBase data)
        {
            var typedMessage = TypedMessage.Create(TunnelMessageType.PAYLOAD, data);
            return DoubleEncryptTypedMessage(typedMessage);
        }

        public SymEncryptedBytes DoubleEncryptTypedMessage(TypedMessage typedMessage)
        {
            return DoubleEncryptTypedMessage(typedMessage, SessionKey, ReceiverAsym, OutgoingAead());
        }

        /// <summary>
        /// Explicit-key form of the byte payload path; the caller passes the AEAD, so it is not
        /// tied to the client's counters.
        /// </summary>
        public SymEncryptedBytes DoubleEncryptPayload(byte[] data, CryptoKey symKey, AsymKeyItem? pubKey, byte[] associatedData)
        {
            var typedMessage = TypedMessage.Create(TunnelMessageType.PAYLOAD, data);
            return DoubleEncryptTypedMessage(typedMessage, symKey, pubKey, associatedData);
        }

        /// <summary>
        /// The inner layer is added only when pubKey is non-null; without a peer key the
        /// TypedMessage is only encrypted with symKey.
        /// </summary>
        public SymEncryptedBytes DoubleEncryptTypedMessage(TypedMessage typedMessage, CryptoKey symKey, AsymKeyItem? pubKey, byte[] associatedData)
        {
            var asymMsg = typedMessage;
            if (pubKey != null)
            {
                var asymEncryptedBytes = CryptoUtils.EncryptAsymWithKeyId(typedMessage.GetByteArray(),pubKey.PubKey);
                // Important! We sandwich AsymEncryptedBytes data to a new size/order pair
                asymMsg = TypedMessage.Create(TunnelMessageType.ASYM_ENCRYPTED, asymEncryptedBytes);
            }
            // The symmetric layer is always applied last, so the receiver decrypts it first with
            // the session key and AEAD.
            return SymEncrypt(asymMsg,symKey, associatedData);
        }

        public MsgHelper DoubleDecrypt(SymEncryptedBytes data, int messageNumber, string messageProtocolVersion)
        {
            // Decrypts the inner layer with SenderAsym, because the peer encrypts to the public
            // key this side published.
            return DoubleDecrypt(data, SessionKey, SenderAsym, IncomingAead(messageNumber, messageProtocolVersion));
        }

        public MsgHelper DoubleDecrypt(string dataString, int messageNumber, string messageProtocolVersion)
        {
            return DoubleDecrypt(dataString, SessionKey, SenderAsym, IncomingAead(messageNumber, messageProtocolVersion));
        }

        /// <summary>
        /// Parses the serialized string into SymEncryptedBytes, then decrypts both layers.
        /// </summary>
        public MsgHelper DoubleDecrypt(string dataString, CryptoKey symKey, AsymKeyItem? decryptionKey, byte[] associatedData)
        {
            var data = SymEncryptedBytes.Create(dataString);
            return DoubleDecrypt(data, symKey, decryptionKey, associatedData);
        }

        /// <summary>
        /// Each failure returns the MsgHelper with an error set, leaving fields from later steps
        /// unset.
        /// </summary>
        public MsgHelper DoubleDecrypt(SymEncryptedBytes data, CryptoKey symKey, AsymKeyItem? decryptionKey, byte[] associatedData)
        {
            var msgHelper = new MsgHelper();
            // A wrong session key or a mismatched AEAD (direction, number or version) fails here.
            var symDecryptResult = TrySymDecrypt(data, symKey, associatedData);
            if (symDecryptResult.IsError())
            {
                return msgHelper.SetError(symDecryptResult.Message);
            }
                                       
            // TypedMessageSym is set only after a successful symmetric decrypt; DecryptIncoming
            // relies on this when it pins the peer version.
            msgHelper.TypedMessageSym = TypedMessage.Create(symDecryptResult.Data.Bytes);

            if (msgHelper.IsDoubleEncrypted)
            {
                // We have a typed message that transfers asymmetrically encrypted stream of typed message
                msgHelper.AsymEncrypted = AsymEncryptedBytesWithKeyId.Create(msgHelper.TypedMessageSym.MessageBytes);
                // A double-encrypted message needs a local key item; without one the inner layer
                // cannot be opened.
                if (decryptionKey == null)
                {
                    return msgHelper.SetError("Cannot decrypt asymmetric tunnel payload because no decryption key is available");
                }
                // The key id stored with the ciphertext must equal the hash id of the local key,
                // so a message encrypted to another key is rejected before decryption.
                if (msgHelper.AsymEncrypted.KeyId != decryptionKey.KeyHashId)
                {
                    return msgHelper.SetError($"Asymmetric keys are not matching - payload message is encrypted with KeyHashId='{msgHelper.AsymEncrypted.KeyId}' but we are trying to decrypt it with KeyHashId='{decryptionKey.KeyHashId}'");
                }
                // The private half of the local pair opens the inner layer, and the result is
                // parsed as the inner TypedMessage.
                var asymDecryptedBytes = DecryptAsym(msgHelper.AsymEncrypted.AsymEncryptedBytes, decryptionKey.GetPairsPrivateKey());
                msgHelper.TypedMessageAsym = TypedMessage.Create(asymDecryptedBytes);
            }

            return msgHelper;
        }

        /// <summary>
        /// Default wait is 120000 ms, which GetHttpClient routes to the polling client.
        /// </summary>
        public async Task<HttpResponseModel<MessageSendPollResponse>> MessagePoll(int timeoutMs = 120000)
        {
            return await MessageSendPoll(null, timeoutMs);
        }
        /// <summary>
        /// Sends without waiting (-1); this path also increments MessageNumber, and the message
        /// string is sent as given.
        /// </summary>
        public async Task<HttpResponseModel<MessageSendPollResponse>> MessageSend(string message)
        {
            return await MessageSendPoll(message, -1);
        }


        /// <summary>
        /// True only when the test endpoint answers successfully.
        /// </summary>
        public async Task<bool> IsServiceUp()
        {
            var ret = await HttpGetAsync<StringObject>("api/ZenvafenTunnel/Test");
            return ret.IsSuccess();
        }

        /// <summary>
        /// Increments the message number, sends a message through the tunnel and, for a non-negative
        /// timeout, waits for an answer.
        /// </summary>
        /// <param name="message">The message to be delivered</param>
        /// <param name="pollingTimeoutMs">Polling timeout in milliseconds; negative means no response is expected</param>
        public async Task<HttpResponseModel<MessageSendPollResponse>> MessageSendPoll(string? message, int pollingTimeoutMs)
        {
            // Callers that have already incremented the number for their AEAD must use
            // SendPollWithCurrentMessageNumber instead, or the number would advance twice.
            MessageNumber += 1;
            return await SendPollWithCurrentMessageNumber(message, pollingTimeoutMs);
        }

        // Sends the message with the current message number without incrementing it.
        private async Task<HttpResponseModel<MessageSendPollResponse>> SendPollWithCurrentMessageNumber(string? message, int pollingTimeoutMs)
        {
            // Every request carries the tunnel identity, the sender public key, both counters and
            // the local protocol version.
            var msg = new MessageSendPollRequest();
            msg.AppName = AppName;
            msg.Direction = Direction;
            msg.TunnelHashId = TunnelHashId;
            msg.SenderPubKeyBytes = SenderPubKeyBytes;
            msg.Message = message;
            msg.MessageNumber = MessageNumber;
            msg.MessageProtocolVersion = ClientProtocolVersion;
            msg.ExpectedResponseNumber = ExpectedResponseNumber;
            // A negative timeout means fire-and-forget; zero or more asks the server to wait for a
            // peer response.
            msg.ExpectResponse = (pollingTimeoutMs >= 0);
            msg.PollingTimeout = pollingTimeoutMs;
            // For example, a timeout of 120000 uses the polling client, while -1 or 5000 uses the
            // default one.
            var sendPollResponse = await JsonPostAsync<MessageSendPollResponse>(JsonOptions, "api/ZenvafenTunnel/MessageSendPoll", msg, GetHttpClient(pollingTimeoutMs));
            if (sendPollResponse.IsError())
            {
                return ErrorResponse<MessageSendPollResponse>(sendPollResponse);
            }
            // Server-side protocol version check
            string? serverCompatibilityError = ValidateServerProtocolVersion(sendPollResponse.Data?.ServerProtocolVersion);
            // The server's version is checked before any tunnel data in the response is used.
            if (!string.IsNullOrWhiteSpace(serverCompatibilityError))
            {
                return CommonContext.ErrorResponse<MessageSendPollResponse>(serverCompatibilityError);
            }
            // An answer that is a timeout becomes an error here, so callers never decrypt it.
            if (sendPollResponse.Data.IsTimeout())
            {
                return CommonContext.ErrorResponse<MessageSendPollResponse>("Timeout - no response from ZENVAFEN mobile application");
            }

            // With ExpectedResponseNumber 3, a response numbered 2 is rejected, while 0 is
            // accepted because it marks a reply that carries no numbered peer message.
            if (ExpectedResponseNumber > sendPollResponse.Data.MessageNumber && sendPollResponse.Data.MessageNumber > 0)
            {
                //The response number in the case of response number zero, this is the response(Error) form tunnel and does not know the current response number of receiver
                return CommonContext.ErrorResponse<MessageSendPollResponse>($"Unexpected MessageNumber in response ({sendPollResponse.Data.MessageNumber}) while expecting something >= ({ExpectedResponseNumber})");
            }
            // For example, a response numbered 5 moves ExpectedResponseNumber to 6; a 0 leaves it
            // unchanged.
            if (sendPollResponse.Data.MessageNumber > 0) {  // if 0 then sendPollResponse is not valid (not decrypted)
                ExpectedResponseNumber = sendPollResponse.Data.MessageNumber + 1; 
            }
            return sendPollResponse;
        }



        /// <summary>
        /// Timeouts up to 10000 ms, including negative ones, return null; longer ones return the
        /// dedicated polling client.
        /// </summary>
        private HttpClient? GetHttpClient(int timeoutMs=0)
        {
            return ((timeoutMs <= 10000) ? null : _pollingClient);
        }
  
        /// <summary>
        /// Returns null when the response is acceptable, or an error message; a side with any
        /// Direction other than DirectionMA2CA always gets null.
        /// </summary>
        private string? EnsureReceiverPublicKeyForQrV2(MessageSendPollResponse response)
        {
            // Precondition - only MA2CA on QR code is carrying the receiver (CA) public key
            if (Direction != ZenvafenTunnelProtocol.DirectionMA2CA)
            {
                return null;
            }
            // A response with no key bytes is accepted only if the peer key was already known;
            // otherwise no key is available for the inner layer.
            if (response.SenderPubKeyBytes == null || response.SenderPubKeyBytes.Length == 0)
            {
                // Fallback for clients that already learned the receiver key during QR processing
                if (ReceiverAsym != null)
                {
                    return null;
                }
                return "ZENVAFEN QR v2 requires sender public key in the tunnel response";
            }
            // Without the hash from the QR code a received key cannot be checked, so it is
            // refused.
            if (string.IsNullOrWhiteSpace(TunnelHashId))
            {
                return "ZENVAFEN QR v2 requires client public key hash delivered via QR code ('clientPubHash' param)";
            }
            try
            {                
                // The key is accepted only if its hash equals the QR hash, which ties the
                // tunnel-supplied key to the scanned QR code.
                if (GetTunnelHashId(response.SenderPubKeyBytes) != TunnelHashId)
                {
                    return "Corrupted tunnel - hash from QR code does not match the public key provided by tunnel";
                }
                // Parsing runs even when a key is already set, so malformed bytes still produce an
                // error through the catch below.
                var senderKey = CryptoKey.Create(response.SenderPubKeyBytes);
                // Only the first accepted key is stored; later responses do not replace
                // ReceiverAsym.
                if (ReceiverAsym == null)
                {
                    ReceiverAsym = new AsymKeyItem(senderKey);
                }
            }
            catch (Exception ex)
            {
                return "Cannot load sender public key from ZENVAFEN tunnel response: " + ex.Message;
            }
            return null;
        }
    }
}

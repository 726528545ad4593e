/*
 * Sends and fetches messages through the messaging server's command API. To send, SendAsync or
 * ClientOutqueSendAsync calls GetEnvelopeAsync. That method first resolves each recipient's
 * message-read certificate and the server's read certificate through DirClient. It then encrypts
 * the body once under a random key, wraps that key separately for each recipient in a signed
 * header, and encrypts the whole message to the server. MessageSign and UserName must be set
 * before sending, either by InitAfterLogin or by the key-taking constructor. The remaining methods
 * each wrap one request object in HttpCommandAsync.
 */
using Obvino.Client.Core;
using Obvino.Dir.Client;
using Obvino.Dir.Models;
using Obvino.Messaging.Models;
using Obvino.Messaging.Models.ClientCommands;
using Obvino.Messaging.Models.Data;
using Obvino.Models;
using Obvino.Models.Http;
using Obvino.Models.KeyData;
using Obvino.Proto.BlindApi;
using Obvino.Proto.Crypto;
using Obvino.Proto.Messaging;
using Obvino.Shared.Core;
using Obvino.Shared.Core.Data;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

namespace Obvino.Messaging.Client
{
    public class MessagingClient : ApiClient
    {
        /// <summary>
        /// Signs every recipient header and the outer envelope. Its certificate travels in the
        /// message as SenderCertificate, which receivers verify header signatures against.
        /// </summary>
        public CertifiedKeyPair MessageSign;
        public CertifiedKeyPair MessageRead;
        /// <summary>
        /// Fetched once and reused for the life of this instance.
        /// </summary>
        public Certificate ServerReadCertificate;
        /// <summary>
        /// Supplies the domain used to look up the server read certificate, so it must be set
        /// before the first send.
        /// </summary>
        public string UserName;
        public DirClient DirClient { get; set; }

        private readonly string _mobileServerUrl = "http://lh.server.example:5001/";
        private readonly string _blindServerUrl = "http://lh.server.example:5000/";
        /// <summary>
        /// The key-taking constructor uses this URL both as the messaging base URL and as the
        /// directory client URL.
        /// </summary>
        private readonly string _messagingServerUrl = "http://lh.server.example:5002/";

        /// <summary>
        /// Passes a null URL to DirClient, while the messaging calls use baseUrl.
        /// </summary>
        public MessagingClient(string baseUrl, string appName, ICookieProvider cookieProvider) : base(baseUrl, cookieProvider)
        {
            AppName = appName;
            DirClient = new DirClient(null, appName, cookieProvider);
        }

        /// <summary>
        /// All keys are supplied up front, so InitAfterLogin is not needed on this path.
        /// cookieProvider reaches only the DirClient here.
        /// </summary>
        public MessagingClient(string appName, CertifiedKeyPair serverAccessKey, CertifiedKeyPair messageSign, CertifiedKeyPair messageRead, ICookieProvider cookieProvider)
        {
            AppName = appName;
            BaseUrl = _messagingServerUrl;
            ServerAccessKey = serverAccessKey;
            DirClient = new DirClient(_messagingServerUrl, appName, cookieProvider);
            MessageSign = messageSign;
            MessageRead = messageRead;
        }

        /// <summary>
        /// Matches the port in _messagingServerUrl.
        /// </summary>
        public override string DefaultPort()
        {
            return "5002";
        }

        /// <summary>
        /// Either key is null when the login response lacks it, and sending needs MessageSign. The
        /// return value is always empty.
        /// </summary>
        public override string InitAfterLogin(BlindLoginResponse blr)
        {
            ServerAccessKey = blr.GetKeyApiAccessCertifiedKeyPair();
            MessageRead = blr.MessageRead?.AsCertifiedKeyPair;
            MessageSign = blr.MessageSign?.AsCertifiedKeyPair;
            UserName = blr.UserInfo.FullUserName();

            return string.Empty;
        }

        /// <summary>
        /// Server certificate failures throw. Recipient lookup failures are only added to m.Errors
        /// and the loop continues, so every unknown recipient is reported in one pass.
        /// </summary>
        private async Task GetCertificates(EnvelopeModel m, List<string> recipients)
        {
            await GetServerReadCertificate();

            string keyName = "client_app.message_read.";
            m.Certificates = new Dictionary<string, Certificate>();

            foreach (string r in recipients)
            {
                HttpResponseModel<Certificate> res = await DirClient.GetAppUserCertificateAsync(r, AppName, keyName);
                if (!res.IsSuccess())
                {
                    m.Errors.Add("Cannot find Recipient '" + r + "', AppName '" + AppName + "', KeyName '" + keyName + "' in their directory server. Please double-check the spelling of their name. The error is: " + res.Message);
                    continue;
                }
                    
                // A recipient listed twice overwrites its own entry, leaving one certificate per
                // name.
                m.Certificates[r] = res.Data;
            }
        }

        private async Task GetServerReadCertificate()
        {
            // The cache check means the directory is queried at most once per successful lookup.
            if(ServerReadCertificate != null)
            {
                return;
            }

            // Derived from UserName, so the server looked up is the sender's own domain server.
            string domain = CryptoUtils.GetDomain(UserName);

            string domainDir = "";
            HttpResponseModel<AppServerCertificates> res = await DirClient.GetAppServerCertificatesAsync(domain, domainDir);

            string keyName = "s2s.message_read.";
            // A missing key and a present-but-null value are reported as separate errors.
            if (!res.Data.Certificates.ContainsKey(keyName))
            {
                throw new ApplicationException("DirClient - Cannot obtain '" + keyName + "' Certificate for '" + domain + "' from their Directory Service.");
            }

            ServerReadCertificate = res.Data.Certificates[keyName];
            if (ServerReadCertificate == null)
            {
                throw new ApplicationException("DirClient - getting null '" + keyName + "' Certificate for '" + domain + "' from their server.");
            }
        }

        /// <summary>
        /// Returns a model whose Errors are non-empty on failure, with Envelope left unset. Callers
        /// must check Errors before reading Envelope.
        /// </summary>
        async Task<EnvelopeModel> GetEnvelopeAsync(string contentType, byte[] contentBytes, List<string> recipients)
        {
            EnvelopeModel res = new EnvelopeModel();
            await GetCertificates(res, recipients);
            if(res.Errors.Count > 0) // return early on errors
            {
                return res;
            }

            Message message = new Message();
            message.AppName = AppName;
            message.SenderCertificate = MessageSign.Certificate;

            // One symmetric key serves all recipients, so the body is encrypted and stored only
            // once whatever the recipient count.
            CryptoKey bodySym = CryptoUtils.GetRandomSymKey();
            Body body = Body.Create(contentType, contentBytes);
            message.EncryptedBody = CryptoUtils.SymEncrypt(body.GetByteArray(), bodySym).GetByteString();

            // The hash covers the encrypted bytes, which is what MessageParser recomputes. Here
            // the default algorithm is used, while the parser reads the algorithm from the header.
            CryptoHash bodyHash = CryptoUtils.GetHash(message.EncryptedBody);
            
            EncryptedHeader eHeader = new EncryptedHeader();
            eHeader.RepToken = new RepToken();
            eHeader.BodySym = bodySym;
            // The header is serialized once and then encrypted separately per recipient, so every
            // recipient receives the same BodySym and RepToken.
            byte[] ewHeaderBytes = eHeader.GetByteArray();

            // Worked case: with two recipients, the body is encrypted once, ewHeaderBytes is
            // encrypted twice under two public keys, and SignedHeaders gets two entries. With a
            // duplicated name, a header is added for each occurrence.
            foreach(string r in recipients)
            {
                // This lookup is always present at this point, since any missing recipient would
                // have produced an error and an early return.
                Certificate cert = res.Certificates[r];

                SignedHeader sHeader = new SignedHeader();
                sHeader.AppName = AppName;
                sHeader.Receiver = r;
                sHeader.HashOfEncryptedBody = bodyHash;
                sHeader.HeaderEwReceiverPub = CryptoUtils.EncryptAsym(ewHeaderBytes, cert.PublicKey);

                // The signature covers the serialized header bytes, which MessageParser verifies
                // unchanged before parsing Receiver.
                SignedBytes sBytes = CryptoUtils.SignBytes(sHeader.GetByteArray(), MessageSign.KeyPair.PrivateKey);
                message.SignedHeaders.Add(sBytes);
            }

            res.Envelope = new Envelope();
            // The whole message, signed headers included, is encrypted to the server's read key,
            // so only the server can open this outer layer. The result is then signed with
            // MessageSign's certified pair.
            AsymEncryptedBytes eBytes = CryptoUtils.EncryptAsymTyped(message, ServerReadCertificate.PublicKey);
            res.Envelope.SecureData = CryptoUtils.SignCertified(eBytes, MessageSign);
            return res;
        }

        /// <summary>
        /// Sends the envelope as raw bytes along with storedMessageId. Envelope errors are joined
        /// with "; ", so two unknown recipients come back as one error response without any request
        /// being made.
        /// </summary>
        public async Task<HttpResponseModel<ClientOutqueSendResponse>> ClientOutqueSendAsync(string contentType, byte[] contentBytes, List<string> recipients, string storedMessageId)
        {
            ClientOutqueSendRequest cmd = new ClientOutqueSendRequest();
            cmd.ClientOutque = new ClientOutque();

            EnvelopeModel env = await GetEnvelopeAsync(contentType, contentBytes, recipients);
            if(env.Errors.Count > 0) // return early on errors
            {
                return ErrorResponse<ClientOutqueSendResponse>(string.Join("; ", env.Errors));
            }

            cmd.ClientOutque.EnvelopeData = env.Envelope.GetByteArray();
            cmd.ClientOutque.StoredMessageId = storedMessageId;
            return await HttpCommandAsync<ClientOutqueSendRequest, ClientOutqueSendResponse>(cmd);
        }

        /// <summary>
        /// Unlike ClientOutqueSendAsync, this carries the envelope as a Base64 string in a one-item
        /// list.
        /// </summary>
        public async Task<HttpResponseModel<SendResponse>> SendAsync(string contentType, byte[] contentBytes, List<string> recipients)
        {
            SendRequest cmd = new SendRequest();
            cmd.Envelopes = new List<string>(1);

            EnvelopeModel env = await GetEnvelopeAsync(contentType, contentBytes, recipients);
            if(env.Errors.Count > 0) // return early on errors
            {
                return ErrorResponse<SendResponse>(string.Join("; ", env.Errors));
            }

            cmd.Envelopes.Add(env.Envelope.GetBase64String());

            return await HttpCommandAsync<SendRequest, SendResponse>(cmd);
        }

        public async Task<HttpResponseModel<GetNewMessagesResponse>> GetNewMessagesAsync()
        {
            GetNewMessagesRequest cmd = new GetNewMessagesRequest();

            return await HttpCommandAsync<GetNewMessagesRequest, GetNewMessagesResponse>(cmd);
        }

        public async Task<HttpResponseModel<ClientInqueGetUnprocessedResponse>> ClientInqueGetUnprocessedAsync()
        {
            ClientInqueGetUnprocessedRequest cmd = new ClientInqueGetUnprocessedRequest();

            return await HttpCommandAsync<ClientInqueGetUnprocessedRequest, ClientInqueGetUnprocessedResponse>(cmd);
        }

        public async Task<HttpResponseModel<StoredMessageGetOutqueResponse>> StoredMessageGetOutqueAsync()
        {
            StoredMessageGetOutqueRequest cmd = new StoredMessageGetOutqueRequest();

            return await HttpCommandAsync<StoredMessageGetOutqueRequest, StoredMessageGetOutqueResponse>(cmd);
        }

        public async Task<HttpResponseModel<StoredMessageGetResponse>> StoredMessageGetAsync(string id)
        {
            StoredMessageGetRequest cmd = new StoredMessageGetRequest();
            cmd.Id = id;

            return await HttpCommandAsync<StoredMessageGetRequest, StoredMessageGetResponse>(cmd);
        }

        public async Task<HttpResponseModel<StoredMessageGetPageResponse>> StoredMessageGetPageAsync(string folder, int pageNo)
        {
            StoredMessageGetPageRequest cmd = new StoredMessageGetPageRequest();
            cmd.Folder = folder;
            cmd.PageNo = pageNo;

            return await HttpCommandAsync<StoredMessageGetPageRequest, StoredMessageGetPageResponse>(cmd);
        }

        public async Task<HttpResponseModel<StoredMessageGetUpdatesResponse>> StoredMessageGetUpdatesAsync(DateTime lastChecked)
        {
            StoredMessageGetUpdatesRequest cmd = new StoredMessageGetUpdatesRequest();
            cmd.LastUpdated = lastChecked;

            return await HttpCommandAsync<StoredMessageGetUpdatesRequest, StoredMessageGetUpdatesResponse>(cmd);
        }

        public async Task<HttpResponseModel<StoredMessageSaveResponse>> StoredMessageSaveAsync(StoredMessage sm)
        {
            StoredMessageSaveRequest cmd = new StoredMessageSaveRequest();
            cmd.StoredMessage = sm;

            return await HttpCommandAsync<StoredMessageSaveRequest, StoredMessageSaveResponse>(cmd);
        }

        /// <summary>
        /// The Guid goes into the request as its string form.
        /// </summary>
        public async Task<HttpResponseModel<StoredMessageLockResponse>> StoredMessageLockAsync(Guid Id, string folder, DateTime updateDate)
        {
            StoredMessageLockRequest cmd = new StoredMessageLockRequest();
            cmd.Id = Id.ToString();
            cmd.Folder = folder;
            cmd.UpdateDate = updateDate;

            return await HttpCommandAsync<StoredMessageLockRequest, StoredMessageLockResponse>(cmd);
        }

        public async Task<HttpResponseModel<StoredMessageUnlockResponse>> StoredMessageUnlockAsync(Guid Id)
        {
            StoredMessageUnlockRequest cmd = new StoredMessageUnlockRequest();
            cmd.Id = Id.ToString();

            return await HttpCommandAsync<StoredMessageUnlockRequest, StoredMessageUnlockResponse>(cmd);
        }

        public async Task<HttpResponseModel<ClientInqueLockResponse>> ClientInqueLockAsync(Guid Id, string folder, DateTime? updateDate)
        {
            ClientInqueLockRequest cmd = new ClientInqueLockRequest();
            cmd.Id = Id.ToString();
            cmd.Folder = folder;
            // A null updateDate is sent as DateTime.MinValue, the same value GetValueOrDefault
            // would give.
            cmd.UpdateDate = updateDate != null ? updateDate.GetValueOrDefault() : DateTime.MinValue;

            return await HttpCommandAsync<ClientInqueLockRequest, ClientInqueLockResponse>(cmd);
        }


        public async Task<HttpResponseModel<ClientInqueUnlockResponse>> ClientInqueUnlockAsync(Guid Id)
        {
            ClientInqueUnlockRequest cmd = new ClientInqueUnlockRequest();
            cmd.Id = Id.ToString();

            return await HttpCommandAsync<ClientInqueUnlockRequest, ClientInqueUnlockResponse>(cmd);
        }

        public async Task<HttpResponseModel<ServerInqueGetResponse>> ServerInqueGetAsync(string serverInqueId)
        {
            ServerInqueGetRequest cmd = new ServerInqueGetRequest();
            cmd.ServerInqueId = serverInqueId;

            return await HttpCommandAsync<ServerInqueGetRequest, ServerInqueGetResponse>(cmd);
        }

        /// <summary>
        /// Writes only key names, and only through Debug output.
        /// </summary>
        public void LogKeys(List<UserKey> keys)
        {
            foreach (UserKey uk in keys)
            {
                Debug.WriteLine("KeyData for user '" + uk.Name + "'");
            }
        }

        public void LogKeyTree(UserKeyTree tree)
        {
            LogKeyTreeNode(tree.Root);
        }

        /// <summary>
        /// Walks every node depth-first by recursion, using one stack frame per tree level.
        /// </summary>
        protected void LogKeyTreeNode(UserKeyNode node)
        {
            foreach (UserKeyNode child in node.Children)
            {
                LogKeyTreeNode(child);
            }
        }
    }
}

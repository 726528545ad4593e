/*
 * Prepares the keys, counters and JSON settings a tunnel client holds for one of two roles. Either
 * entry method first zeroes the message counters, pins the peer protocol version to "2.0" and
 * builds JSON options. The client-application path then creates an AES-256 session key and a fresh
 * EC sender key pair. The mobile path instead takes the given sender key and reads the receiver
 * key and tunnel id from a QR command.
 */
using Obvino.Common;
using Obvino.Common.Data;
using System.Text.Json;

namespace Zenvafen.Tunnel.Client
{
    public class TunnelClient : Zenvafen.Client.Api.ZenvafenApiClient
    {
        public Obvino.Common.Proto.Crypto.CryptoKey SessionKey { get; set; } = null;
        public AsymKeyItem SenderAsym { get; set; } = null;
        public AsymKeyItem ReceiverAsym { get; set; } = null;
        public byte[] SenderPubKeyBytes { get; set; } = null;
        public string TunnelHashId { get; set; } = null;

        public JsonSerializerOptions JsonOptions { get; set; } = null;

        public int MessageNumber { get; set; } = 0;
        public int ExpectedResponseNumber { get; set; } = 0;

        void InitJsonOptions()
        {
            // The copy constructor gives this client its own options, so later changes to
            // JsonOptions leave the shared generated defaults untouched.
            JsonOptions = new JsonSerializerOptions(TunnelClientJsonContext.Default.Options);
        }

        void InitPollingClient()
        {
            ResetMessageNumbers();
            ResetPeerMessageProtocolVersion("2.0");
            InitJsonOptions();
        }
        

        public void InitMobileApplication(QrCommand qc, AsymKeyItem senderKeyItem)
        {
            InitPollingClient();

            SenderAsym = senderKeyItem;
            
            InitFromQrCommand(qc);
        }

        public void InitClientApplication()
        {
            InitPollingClient();

            //Create session key
            SessionKey = ObvinoCrypto.GetCryptoKey(Common.CryptoKeyType.AES_256);

            InitRandomSenderKeys();
        }

        void ResetMessageNumbers()
        {
            MessageNumber = 0;
            ExpectedResponseNumber = 0;
        }

        void InitRandomSenderKeys()
        {
            SenderAsym = ObvinoCrypto.GenerateAsymKeyItemEc();
            SenderPubKeyBytes = SenderAsym.GetPublicKeyBytes();
            // The tunnel id hashes the hex text of the public key, not its raw bytes; the mobile
            // path receives it ready-made as qc.HashedPublicKey.
            TunnelHashId = ObvinoCrypto.GetSha256HexString(SenderPubKeyBytes.ToHex());
        }

        void InitFromQrCommand(QrCommand qc)
        {
            ReceiverAsym = new AsymKeyItem(qc.PublicKey);
            TunnelHashId = qc.HashedPublicKey;
        }

        public string PeerMessageProtocolVersion { get; private set; } = null;
        public bool IsPeerMessageProtocolVersionPinned { get; private set; } = false;

        void ResetPeerMessageProtocolVersion(string pinnedVersion)
        {
            PeerMessageProtocolVersion = pinnedVersion;
            // A null or empty version counts as unpinned.
            IsPeerMessageProtocolVersionPinned = !string.IsNullOrEmpty(pinnedVersion);
        }
    }
}

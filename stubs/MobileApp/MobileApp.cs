// STAND-IN for the ZENVAFEN mobile app: pairs with a client application through the tunnel relay
// and performs its key commands for real, with a KEK and a long-term key pair that it keeps in its
// data folder. It approves every request (there is no user to press YES), but refuses one whose
// associated data does not match.
using Google.Protobuf;
using Obvino.Common.Crypto;
using Obvino.Common.Client.Cookie;
using Obvino.Common.Proto.Crypto;
using Obvino.Models.Data;
using Obvino.Proto;
using Obvino.Proto.Zenvafen;
using Obvino.Proto.Zenvafen.Api;
using Obvino.Shared.Core;
using Zenvafen.Proto;
using Zenvafen.Proto.Api;
using Zenvafen.Tunnel.Client;
using Zenvafen.Tunnel.Shared;

namespace Zenvafen.Stubs.MobileApp;

public class MobileApp
{
    public const string AppName = "ZENVAFEN MOBILE STAND-IN";

    readonly CryptoKey kek;
    readonly AsymKeyItem keyItem;

    public Action<string> Log { get; set; } = _ => { };
    public int PollingTimeoutMs { get; set; } = 120 * 1000;

    /// <summary>
    /// The code shown to the user while pairing; set before the pairing request is sent.
    /// </summary>
    public string PairingCode { get; private set; }

    public MobileApp(string dataFolder)
    {
        Directory.CreateDirectory(dataFolder);
        kek = CryptoKey.Create(LoadOrCreate(Path.Combine(dataFolder, "kek"), () => CryptoUtils.GetRandomSymKey().GetBase64String()));
        keyItem = new AsymKeyItem(CryptoKeyPair.Create(LoadOrCreate(Path.Combine(dataFolder, "key-pair"), () => CryptoUtils.GetRandomAsymCryptoKeyPair(true).GetBase64String())));
    }

    static string LoadOrCreate(string file, Func<string> create)
    {
        if (!File.Exists(file))
        {
            File.WriteAllText(file, create());
        }
        return File.ReadAllText(file);
    }

    /// <summary>
    /// Handles one QR command until its result has been sent. Returns null, or the error.
    /// </summary>
    public async Task<string> RunAsync(string qrString)
    {
        var qc = QrCommand.Create(qrString);
        string error = qc.IsValidCmd ? TunnelClient.ValidateTunnelUrl(qc.Server) ?? TunnelClient.ValidateQrCommandProtocolVersion(qc) : qc.Error;
        if (error != null)
        {
            return error;
        }
        Log($"Scanned '{qc.Cmd}' from {qc.Server}");

        var tunnel = new TunnelClient(qc.Server, AppName, ZenvafenTunnelProtocol.DirectionMA2CA, new MemoryCookieProvider());
        tunnel.InitMobileApplication(qc, keyItem);

        while (true)
        {
            var polled = await tunnel.PollDecrypt(PollingTimeoutMs);
            if (polled.IsError())
            {
                return polled.Message;
            }
            MsgHelper msg = polled.Data;

            if (msg.IsKeyIdDifferent)
            {
                Log("The client used another public key - asking it to switch to ours");
                await tunnel.EncryptSendTypedMessage(TypedMessage.Create(TunnelMessageType.SWITCH_PUBKEY_REQUESTED, StringObject.CreateWithString(keyItem.KeyHashId)));
                continue;
            }
            if (msg.IsError)
            {
                return msg.ErrorMessage;
            }
            if (msg.IsPairingRequestedByCa || msg.IsSwitchRejected)
            {
                PairingCode = CryptoUtils.GetRandomLowercaseLetters(3);
                Log($"Pairing code: {PairingCode}");
                await tunnel.EncryptSendTypedMessage(TypedMessage.Create(TunnelMessageType.PAIRING_REQUESTED_MA, new PairingRequest { PairingCode = PairingCode, PubKey = keyItem.PubKey }));
                continue;
            }
            if (!msg.IsPayload)
            {
                return $"Unexpected message '{msg.TypedMessage?.MessageType}'";
            }

            ProtoBase result;
            try
            {
                result = Perform(qc.Cmd, msg.TypedMessage.MessageBytes);
            }
            catch (Exception ex)
            {
                // A refused command gets no payload back.
                Log($"REFUSED '{qc.Cmd}' - {ex.Message}");
                await tunnel.EncryptSendTypedMessage(TypedMessage.Create("Refused", StringObject.CreateWithString(ex.Message)));
                return ex.Message;
            }
            var sent = await tunnel.EncryptSend(result);
            return sent.IsError() ? sent.Message : null;
        }
    }

    ProtoBase Perform(string cmd, ByteString request)
    {
        switch (cmd)
        {
            case "wrapkey":
                var wrap = new WrapKeyResponse();
                foreach (var item in WrapKeyRequest.Create(request).Items)
                {
                    wrap.Items.Add(new WrapKeyResponseItem { Id = item.Id, WrappedKey = WrapWithAd(item.UnwrappedKey, item.AssociatedDataDek) });
                    Log($"wrapkey: wrapped a key for {Describe(item.AssociatedDataDek)}");
                }
                return wrap;

            case "unwrapkey":
                var unwrap = new UnwrapKeyResponse();
                foreach (var item in UnwrapKeyRequest.Create(request).Items)
                {
                    unwrap.Items.Add(new UnwrapKeyResponseItem { Id = item.Id, UnwrappedKey = UnwrapWithAd(item.WrappedKey, item.AssociatedDataDek, item.ValidateAssociatedData) });
                    Log($"unwrapkey: unwrapped the key of {Describe(item.AssociatedDataDek)}");
                }
                return unwrap;

            case "resealkey":
                var reseal = new ResealKeyResponse();
                foreach (var item in ResealKeyRequest.Create(request).Items)
                {
                    var dek = UnwrapWithAd(item.WrappedKey, item.OldAssociatedDataDek, item.ValidateAssociatedData);
                    reseal.Items.Add(new ResealKeyResponseItem { Id = item.Id, WrappedKey = WrapWithAd(dek, item.NewAssociatedDataDek) });
                    Log($"resealkey: resealed the key of {Describe(item.NewAssociatedDataDek)}");
                }
                return reseal;

            case "keyop":
                var keyOpRequest = KeyOpRequest.Create(request);
                var keyOp = new KeyOpResponse();
                foreach (var item in keyOpRequest.Items)
                {
                    var done = KeyOpItem(keyOpRequest.AppName, item);
                    keyOp.Items.Add(done);
                    Log($"keyop: {done.KeyOp} item {done.Index} for {keyOpRequest.AppName}" + (done.IsError() ? $" REFUSED - {done.ErrorMessage}" : ""));
                }
                return keyOp;
        }
        throw new ApplicationException($"Unknown command '{cmd}'");
    }

    /// <summary>
    /// Wraps a DEK with the KEK; the wrapped key carries the associated data that it is bound to.
    /// </summary>
    SymEncryptedBytes WrapWithAd(CryptoKey dek, AssociatedDataDek adDek)
    {
        var adBytes = AssociatedData.Create(adDek).ToByteString();
        var wrapped = CryptoUtils.SymEncrypt(dek, kek, adBytes.ToByteArray());
        wrapped.AssociatedData = adBytes;
        return wrapped;
    }

    CryptoKey UnwrapWithAd(SymEncryptedBytes wrapped, AssociatedDataDek adDek, bool validate)
    {
        if (validate)
        {
            var stored = wrapped.GetAssociatedDataDek() ?? throw new ApplicationException("The wrapped key carries no associated data");
            var difference = stored.DifferenceWith(adDek);
            if (difference != string.Empty)
            {
                throw new ApplicationException("Associated data differs: " + difference);
            }
        }
        return CryptoKey.Create(CryptoUtils.SymDecrypt(wrapped, kek, wrapped.AssociatedData.ToByteArray()));
    }

    KeyOpResponseItem KeyOpItem(string appName, KeyOpRequestItem item)
    {
        var done = new KeyOpResponseItem { Index = item.Index, KeyOp = item.KeyOp == KeyOp.Encrypt || item.KeyOp == KeyOp.Decrypt ? item.KeyOp : KeyOp.Rewrap };
        try
        {
            if (done.KeyOp == KeyOp.Encrypt)
            {
                var identity = new IdentityData
                {
                    DekId = item.NewDekId.IsEmpty ? CryptoUtils.GetRandomBytesToByteString(16) : item.NewDekId,
                    AppName = appName,
                    TopLevelKey = item.NewTopLevelKey
                };
                var ad = AssociatedData2.Create(item.NewAssociatedDataBytes);
                ad.AppName = appName;
                ad.Created ??= SharedUtils.GetTimestampNowTruncatedToMinutes();
                ad.DekId = string.IsNullOrEmpty(ad.DekId) ? identity.DekId.ToBase64() : ad.DekId;
                ad.TopLevelKey = item.NewTopLevelKey;
                done.IdentityDataBytes = identity.ToByteString();
                done.NewAssociatedDataBytes = ad.ToByteString();
                done.NewUnwrappedKey = CryptoUtils.GetRandomSymKey();
                done.NewWrappedKey = CryptoUtils.SymEncrypt(done.NewUnwrappedKey, kek, EnvelopeAd(done.IdentityDataBytes, done.NewAssociatedDataBytes));
                return done;
            }

            // The old key opens only with the identity and associated data that it was wrapped with.
            var old = CryptoKey.Create(CryptoUtils.SymDecrypt(item.OldWrappedKey, kek, EnvelopeAd(item.IdentityDataBytes, item.OldAssociatedDataBytes)));
            if (done.KeyOp == KeyOp.Decrypt)
            {
                done.OldUnwrappedKey = old;
                return done;
            }

            var dek = item.NewKeyRequest ? CryptoUtils.GetRandomSymKey() : old;
            done.IdentityDataBytes = item.IdentityDataBytes;
            done.NewAssociatedDataBytes = item.NewAssociatedDataBytes;
            done.NewWrappedKey = CryptoUtils.SymEncrypt(dek, kek, EnvelopeAd(item.IdentityDataBytes, item.NewAssociatedDataBytes));
            done.OldUnwrappedKey = item.OldKeyRequest ? old : null;
            done.NewUnwrappedKey = item.NewKeyRequest ? dek : null;
        }
        catch (Org.BouncyCastle.Crypto.InvalidCipherTextException)
        {
            done.ErrorMessage = "The key does not open with this identity and associated data";
        }
        return done;
    }

    static byte[] EnvelopeAd(ByteString identityDataBytes, ByteString associatedDataBytes) => identityDataBytes.Concat(associatedDataBytes).ToArray();

    static string Describe(AssociatedDataDek ad) => $"'{ad?.AppName}' [{string.Join(", ", ad?.AssociatedDataItems.Select(i => $"{i.Key}={i.Value}") ?? [])}]";
}

/*
 * Wraps asymmetric keys together with their base64 text and a hash id, stores public keys in a
 * folder as one file per hash id next to a record of the most recent key id, and classifies
 * decoded tunnel messages by type across a symmetric and an asymmetric layer.
 * FileAsymKeyItemProvider reads each stored file back as a public-key-only AsymKeyItem and writes
 * only items that carry no key pair. MsgHelper holds both decoded layers, and where both are set,
 * TypedMessage prefers the asymmetric one.
 */
using Google.Protobuf;
using Obvino.Common;
using Obvino.Common.Client;
using Obvino.Common.Crypto;
using Obvino.Proto;
using Obvino.Common.Proto.Crypto;
using System.Text.Json;

namespace Zenvafen.Tunnel.Client;

/// <summary>
/// KeyPair stays null when an item is built from a public key alone, so GetPairsPrivateKey then
/// returns null.
/// </summary>
public class AsymKeyItem
{
    public CryptoKeyPair KeyPair;
    public CryptoKey PubKey;
    public string PubKeyString;
    public string KeyHashId;

    public CryptoKey GetPairsPrivateKey() => this.KeyPair?.PrivateKey;
    public CryptoKey GetPairsPublicKey() => this.KeyPair?.PublicKey;

    public AsymKeyItem(Obvino.Common.Proto.CanonicalCrypto.EccKeyPair keyPair) : this(CryptoKeyPair.Create(keyPair)) { }

    /// <summary>
    /// Every constructor derives KeyHashId from PubKey, and the file provider uses that id as the
    /// file-name suffix.
    /// </summary>
    public AsymKeyItem(CryptoKeyPair keyPair)
    {
        this.KeyPair = keyPair;
        this.PubKey = GetPairsPublicKey();
        this.PubKeyString = this.PubKey.GetBase64String();
        this.KeyHashId = CryptoUtils.GetPubKeyHashId(this.PubKey);
    }
    public AsymKeyItem(CryptoKey pubKey)
    {
        this.KeyPair = null;
        this.PubKey = pubKey;
        this.PubKeyString = this.PubKey.GetBase64String();
        this.KeyHashId = CryptoUtils.GetPubKeyHashId(this.PubKey);
    }
    public AsymKeyItem(string pubKey)
    {
        this.KeyPair = null;
        this.PubKey = CryptoKey.Create(pubKey);
        this.PubKeyString = this.PubKey.GetBase64String();
        this.KeyHashId = CryptoUtils.GetPubKeyHashId(this.PubKey);
    }
}
public class FileAsymKeyItemProvider : IAsymKeyItemProvider
{
    /// <summary>
    /// When false, both save methods return without writing anything.
    /// </summary>
    private bool _savePairedKeys = true;
    /// <summary>
    /// Caches the last id read or written, so SetMostRecentKeyId can skip rewriting an unchanged
    /// id.
    /// </summary>
    private string _mostRecentKeyId = string.Empty;

    public FileAsymKeyItemProvider() { }
    public FileAsymKeyItemProvider(string folder)
    {
        this.Folder = folder;
    }

    private string _Folder;
    private readonly string _asym_file_prefix = "_asym-key-item-";
    private readonly string _asym_file_pattern = "_asym-key-item-*";

    public string Folder
    {
        get => this._Folder;
        set
        {
            // The folder is created before it is stored, so later reads and writes find it.
            Directory.CreateDirectory(value);
            this._Folder = value;
        }
    }
    private string GetFileName(string keyId)
    {
        return Path.Combine(this.Folder, this._asym_file_prefix + keyId);
    }
    private string GetMostRecentKeyIdFileName()
    {
        return Path.Combine(this.Folder, "_most-recent-key-id");
    }
    public List<AsymKeyItem> GetAllAsymKeyItems()
    {
        List<AsymKeyItem> ret = [];

        // The pattern matches every prefixed file; for key id "abc" the file is
        // "_asym-key-item-abc", holding one base64 public key.
        foreach (string fileName in Directory.EnumerateFiles(this.Folder, this._asym_file_pattern))
        {
            AsymKeyItem keyItem = this.GetByFileName(fileName);
            if (keyItem != null)
            {
                ret.Add(keyItem);
            }
        }
        return ret;
    }
    public AsymKeyItem GetByFileName(string fileName)
    {
        if (File.Exists(fileName))
        {
            // File content becomes a public-key-only item, so no private key is restored here.
            return new AsymKeyItem(CryptoKey.Create(File.ReadAllText(fileName)));
        }
        return null;
    }
    public AsymKeyItem Get(string keyId)
    {
        return this.GetByFileName(this.GetFileName(keyId));
    }
    public void SaveAsymKeyItem(AsymKeyItem item)
    {
        if (!this._savePairedKeys)
        {
            return;
        }
        // Only public-key items are accepted, so this method never writes a private key.
        if (item.KeyPair != null)
        {
            throw new ApplicationException("Saving AsymKeyItem with KeyPair is not supported by this method");
        }
        string base64Str = item.PubKey.GetBase64String();
        // Files are named by KeyHashId, so saving the same public key twice overwrites one file,
        // and Get with that id finds it.
        File.WriteAllText(this.GetFileName(item.KeyHashId), base64Str);
    }

    /// <summary>
    /// Returns the trimmed stored id, or empty when the file is missing, and refreshes the cache
    /// that SetMostRecentKeyId compares against.
    /// </summary>
    string IAsymKeyItemProvider.GetMostRecentKeyId()
    {
        string ret;
        string fileName = this.GetMostRecentKeyIdFileName();
        if (File.Exists(fileName))
        {
            ret = File.ReadAllText(fileName) ?? string.Empty;
            ret = ret.Trim();
        }
        else
        {
            ret = string.Empty;
        }
        this._mostRecentKeyId = ret;
        return ret;
    }

    void IAsymKeyItemProvider.SetMostRecentKeyId(string keyId)
    {
        if (!this._savePairedKeys)
        {
            return;
        }
        // Null becomes empty; " k1 " is stored as "k1", and a second call with "k1" writes
        // nothing.
        keyId = (keyId ?? string.Empty).Trim();
        if (keyId == this._mostRecentKeyId)
        {
            return;
        }
        File.WriteAllText(this.GetMostRecentKeyIdFileName(), keyId);
        this._mostRecentKeyId = keyId;
    }
}

public class MsgHelper : ProtoBase
{
    public string ErrorMessage;
    public TypedMessage TypedMessage => this.TypedMessageAsym ?? this.TypedMessageSym;

    public TypedMessage TypedMessageSym;
    public TypedMessage TypedMessageAsym;

    public AsymEncryptedBytesWithKeyId AsymEncrypted;

    public MsgHelper SetError(string errorMessage)
    {
        this.ErrorMessage = errorMessage;
        return this;
    }

    public bool IsError => !string.IsNullOrEmpty(this.ErrorMessage); // some error
    /// <summary>
    /// True when the symmetric layer's content is itself an asymmetrically encrypted message.
    /// </summary>
    public bool IsDoubleEncrypted => this.TypedMessageSym?.MessageType == TunnelMessageType.ASYM_ENCRYPTED;
    /// <summary>
    /// True when an asymmetric envelope was present but its inner message was not decoded.
    /// </summary>
    public bool IsKeyIdDifferent => this.AsymEncrypted != null && this.TypedMessageAsym == null;

    /// <summary>
    /// Payload and MA pairing requests are recognised only in the asymmetric layer, while the
    /// switch and CA pairing checks use whichever layer TypedMessage picks.
    /// </summary>
    public bool IsPayload => this.TypedMessageAsym?.MessageType == TunnelMessageType.PAYLOAD;
    public bool IsSwitchRequested => this.TypedMessage?.MessageType == TunnelMessageType.SWITCH_PUBKEY_REQUESTED;
    public bool IsSwitchRejected => this.TypedMessage?.MessageType == TunnelMessageType.SWITCH_PUBKEY_REJECTED;
    public bool IsPairingRequestedByMa => this.TypedMessageAsym?.MessageType == TunnelMessageType.PAIRING_REQUESTED_MA;
    public bool IsPairingRequestedByCa => this.TypedMessage?.MessageType == TunnelMessageType.PAIRING_REQUESTED_CA;

    public Zenvafen.Proto.Api.PairingRequest GetPairingRequest()
    {
        // Expects TypedMessageAsym to be set, which IsPairingRequestedByMa confirms.
        return Zenvafen.Proto.Api.PairingRequest.Create(this.TypedMessageAsym.MessageBytes);
    }

    /// <summary>
    /// Call this only after IsSwitchRequested, so that TypedMessage is non-null, and it returns the
    /// Value of the string object decoded from the message bytes.
    /// </summary>
    public string GetSwitchPubKeyRequest()
    {
        // Read from whichever layer IsSwitchRequested found the request in.
        return StringObject.Create(this.TypedMessage.MessageBytes).Value;
    }
}

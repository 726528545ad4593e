/*
 * Adds factories and typed accessors to the generated crypto messages. A key travels as a
 * CryptoKey: an algorithm, a type and opaque bytes. For ECC and hybrid keys those bytes are a
 * serialized canonical message, and AsKeyOf is the check that every parse back goes through.
 * TypedData pairs a DataType tag from GetDataType with serialized bytes, and its accessors refuse
 * a tag that does not match. Certificates store their subject that way and reach their issuer
 * through CertifyingSig. Asymmetric ciphertexts nest a schema-specific message in
 * AsymEncryptedBytes.Bytes, and EncryptionSchema tells which message that is.
 */
using System.Text;
using Google.Protobuf;
using Obvino.Common.Proto.CanonicalCrypto;
using Obvino.Proto;

namespace Obvino.Common.Proto.Crypto
{
  // Helpers of the crypto messages generated from proto/ProtoFiles/Crypto.

  public sealed partial class CryptoKey : ProtoBase<CryptoKey>
  {
    public override DataType GetDataType() => DataType.CryptoKey;

    /// <summary>
    /// The algorithm and type are fixed to Aes256 and Symmetric; the key length is not checked
    /// here.
    /// </summary>
    public static CryptoKey CreateAes(byte[] keyBytes) => CreateWith(keyBytes, KeyAlgo.Aes256, KeyType.Symmetric);

    public static CryptoKey CreateWith(byte[] keyBytes, KeyAlgo keyAlgo, KeyType keyType)
    {
      return new CryptoKey { KeyAlgo = keyAlgo, KeyType = keyType, KeyBytes = ByteString.CopyFrom(keyBytes) };
    }

    /// <summary>
    /// KeyBytes is the serialized EccPublicKey message, not a raw point;
    /// EccPublicKey.Create(CryptoKey) parses it back after checking for Ecc and Public.
    /// </summary>
    public static CryptoKey FromCanonicalKey(EccPublicKey key)
    {
      return new CryptoKey { KeyAlgo = KeyAlgo.Ecc, KeyType = KeyType.Public, KeyBytes = key.ToByteString() };
    }

    public static CryptoKey FromCanonicalKey(EccPrivateKey key)
    {
      return new CryptoKey { KeyAlgo = KeyAlgo.Ecc, KeyType = KeyType.Private, KeyBytes = key.ToByteString() };
    }

    /// <summary>
    /// Throws unless this key is tagged HybridEcMlKem and Public. It reverses the packing done by
    /// CryptoKeyPair.CreateWith(eccKeyPair, mlKemKeyPair).
    /// </summary>
    public HybridEcMlKemPublicKey ToHybridEcMlKemPublicKey() => HybridEcMlKemPublicKey.Create(AsKeyOf(KeyAlgo.HybridEcMlKem, KeyType.Public));

    public HybridEcMlKemPrivateKey ToHybridEcMlKemPrivateKey() => HybridEcMlKemPrivateKey.Create(AsKeyOf(KeyAlgo.HybridEcMlKem, KeyType.Private));

    /// <summary>
    /// The key bytes, once the algorithm and type are the expected ones.
    /// </summary>
    public ByteString AsKeyOf(KeyAlgo keyAlgo, KeyType keyType)
    {
      // Both tags must match. For example, an Ecc Private key asked for as Ecc Public throws
      // "Expected a Public Ecc key but got a Private Ecc key".
      if (KeyAlgo != keyAlgo || KeyType != keyType)
      {
        throw new ApplicationException($"Expected a {keyType} {keyAlgo} key but got a {KeyType} {KeyAlgo} key");
      }
      return KeyBytes;
    }
  }

  public sealed partial class CryptoKeyPair : ProtoBase<CryptoKeyPair>
  {
    public override DataType GetDataType() => DataType.CryptoKeyPair;

    /// <summary>
    /// Each half is rewrapped by FromCanonicalKey, so both CryptoKeys carry serialized canonical
    /// messages tagged Ecc.
    /// </summary>
    public static CryptoKeyPair Create(EccKeyPair keyPair)
    {
      return new CryptoKeyPair
      {
        PublicKey = CryptoKey.FromCanonicalKey(keyPair.PublicKey),
        PrivateKey = CryptoKey.FromCanonicalKey(keyPair.PrivateKey)
      };
    }

    /// <summary>
    /// Joins an ECC pair and an ML-KEM pair into one hybrid pair.
    /// </summary>
    public static CryptoKeyPair CreateWith(CryptoKeyPair eccKeyPair, CryptoKeyPair mlKemKeyPair)
    {
      // The halves are stored as whole CryptoKeys with their own tags. Neither pair's algorithm is
      // checked, so the ECC pair must come first and the ML-KEM pair second.
      var pub = new HybridEcMlKemPublicKey { EccPublicKey = eccKeyPair.PublicKey, MlKemPublicKey = mlKemKeyPair.PublicKey };
      var priv = new HybridEcMlKemPrivateKey { EccPrivateKey = eccKeyPair.PrivateKey, MlKemPrivateKey = mlKemKeyPair.PrivateKey };
      return new CryptoKeyPair
      {
        PublicKey = CryptoKey.CreateWith(pub.ToByteArray(), KeyAlgo.HybridEcMlKem, KeyType.Public),
        PrivateKey = CryptoKey.CreateWith(priv.ToByteArray(), KeyAlgo.HybridEcMlKem, KeyType.Private)
      };
    }
  }

  public sealed partial class CryptoHash : ProtoBase<CryptoHash>
  {
    public override DataType GetDataType() => DataType.CryptoHash;

    public static CryptoHash CreateHash(byte[] hashBytes, HashAlgo hashAlgo)
    {
      return new CryptoHash { HashAlgo = hashAlgo, HashBytes = ByteString.CopyFrom(hashBytes) };
    }

    /// <summary>
    /// A null other gives false. ByteString.Equals compares contents, and equal bytes under
    /// different algorithms still count as unequal.
    /// </summary>
    public bool IsEqualHash(CryptoHash other) => other != null && HashAlgo == other.HashAlgo && HashBytes.Equals(other.HashBytes);
  }

  public sealed partial class CryptoHmac : ProtoBase<CryptoHmac>
  {
    public static CryptoHmac CreateHmac(byte[] hmacBytes, HashAlgo hashAlgo)
    {
      return new CryptoHmac { HashAlgo = hashAlgo, HmacBytes = ByteString.CopyFrom(hmacBytes) };
    }
  }

  public sealed partial class HmacBytes : ProtoBase<HmacBytes> { }

  public sealed partial class CryptoSig : ProtoBase<CryptoSig> { }

  public sealed partial class HashSig : ProtoBase<HashSig>
  {
    public static HashSig CreateWith(CryptoHash cryptoHash, CryptoSig cryptoSig)
    {
      // The hash is stored as its serialized bytes, not as a message, so readers must parse
      // CryptoHashBytes to get the CryptoHash back.
      return new HashSig { CryptoHashBytes = cryptoHash.ToByteString(), Sig = cryptoSig };
    }
  }

  public sealed partial class SignedBytes : ProtoBase<SignedBytes> { }

  public sealed partial class CertSignedBytes : ProtoBase<CertSignedBytes> { }

  public sealed partial class CertifiedSig : ProtoBase<CertifiedSig>
  {
    public static CertifiedSig Create(HashSig hashSig, Certificate certificate)
    {
      return new CertifiedSig { HashSig = hashSig, SigCertificate = certificate };
    }
  }

  public sealed partial class Certificate : ProtoBase<Certificate>
  {
    public static Certificate Create(CertifiedPublicKey subject)
    {
      // CertificateData holds a serialized TypedData tagged CertifiedPublicKey. CertifyingSig
      // stays unset, so the new certificate counts as a root until a signature is added.
      return new Certificate { CertificateData = TypedData.Create(subject).GetByteString() };
    }

    /// <summary>
    /// The certificate data is parsed again on every access. It throws an ApplicationException when
    /// the tag is not CertifiedPublicKey, and PublicKey below goes through the same path.
    /// </summary>
    public CertifiedPublicKey AsCertifiedPublicKey => TypedData.Create(CertificateData).AsCertifiedPublicKey;

    public CryptoKey PublicKey => AsCertifiedPublicKey.PublicKey;

    /// <summary>
    /// The certificate of the key that signed this one; null for a self-signed certificate.
    /// </summary>
    public Certificate IssuerCertificate => CertifyingSig?.SigCertificate;

    /// <summary>
    /// A root is a certificate with no CertifyingSig, or one whose signature has no certificate.
    /// </summary>
    public bool IsRootOfChain => IssuerCertificate == null;

    public string Explain()
    {
      var cpk = AsCertifiedPublicKey;
      var sb = new StringBuilder();
      sb.AppendLine($"KeyRole='{cpk.KeyRole}', SubjectType='{cpk.SubjectType}', SubjectName='{cpk.SubjectName}'");
      // The timestamps are nullable message fields, so a missing date prints as empty quotes.
      sb.AppendLine($"NotBefore='{cpk.NotBefore?.ToDateTime()}', NotAfter='{cpk.NotAfter?.ToDateTime()}'");
      sb.Append($"PublicKey='{cpk.PublicKey?.GetBase64String()}', SelfSigned={IsRootOfChain}");
      return sb.ToString();
    }
  }

  public sealed partial class CertifiedPublicKey : ProtoBase<CertifiedPublicKey>
  {
    public override DataType GetDataType() => DataType.CertifiedPublicKey;

    /// <summary>
    /// NotBefore is always set ten minutes before the current UTC time, whatever the arguments.
    /// expirationDate is converted to UTC because Timestamp.FromDateTime accepts only UTC kinds; an
    /// Unspecified kind is treated as local time by ToUniversalTime.
    /// </summary>
    public static CertifiedPublicKey Create(CryptoKey publicKey, string keyRole, string subjectName, string subjectType, DateTime expirationDate)
    {
      return new CertifiedPublicKey
      {
        PublicKey = publicKey,
        KeyRole = keyRole,
        SubjectName = subjectName,
        SubjectType = subjectType,
        NotBefore = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.UtcNow.AddMinutes(-10)),
        NotAfter = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(expirationDate.ToUniversalTime()),
      };
    }

    /// <summary>
    /// A missing date counts as never active (NotBefore) or already expired (NotAfter).
    /// </summary>
    public DateTime NotBeforeOrMax => NotBefore?.ToDateTime() ?? DateTime.MaxValue;

    /// <summary>
    /// With no NotAfter, MinValue makes every check against the current time read as expired.
    /// </summary>
    public DateTime NotAfterOrMin => NotAfter?.ToDateTime() ?? DateTime.MinValue;
  }

  public sealed partial class CertifiedKeyPair : ProtoBase<CertifiedKeyPair>
  {
    public override DataType GetDataType() => DataType.CertifiedKeyPair;

    public static CertifiedKeyPair Create(CryptoKeyPair keyPair, Certificate certificate)
    {
      return new CertifiedKeyPair { KeyPair = keyPair, Certificate = certificate };
    }
  }

  public sealed partial class CertificateSigningRequest : ProtoBase<CertificateSigningRequest> { }

  public sealed partial class SymEncryptedBytes : ProtoBase<SymEncryptedBytes>
  {
    /// <summary>
    /// The associated data that the key holder bound this wrapped key to; null when it has none.
    /// </summary>
    public Obvino.Proto.Zenvafen.AssociatedDataDek GetAssociatedDataDek()
    {
      // Empty bytes mean no associated data. Otherwise the bytes are parsed as an AssociatedData
      // message and its DEK form is returned.
      return AssociatedData.IsEmpty ? null : Obvino.Proto.Zenvafen.AssociatedData.Create(AssociatedData).GetAssociatedDataDek();
    }
  }

  public sealed partial class AsymEncryptedBytes : ProtoBase<AsymEncryptedBytes>
  {
    /// <summary>
    /// The ephemeral public key, the derivation and encoding parameters and the ciphertext are
    /// packed into one IES message. That message is serialized into Bytes, and the schema tag tells
    /// readers how to parse it.
    /// </summary>
    public static AsymEncryptedBytes CreateWith(EccPublicKey ephemeralPublicKey, byte[] encrypted, byte[] derivation, byte[] encoding)
    {
      var ies = new IesEcP256Sha256Aes256CbcSha256Bytes
      {
        PublicKey = ephemeralPublicKey,
        Derivation = ByteString.CopyFrom(derivation),
        Encoding = ByteString.CopyFrom(encoding),
        Bytes = ByteString.CopyFrom(encrypted)
      };
      return new AsymEncryptedBytes { EncryptionSchema = EncryptionSchema.EciesEcP256Sha256Aes256CbcSha256, Bytes = ies.ToByteString() };
    }

    public static AsymEncryptedBytes CreateWith(HybridEcP256Mlkem768Sha256Aes256CbcSha256Bytes hybrid)
    {
      return new AsymEncryptedBytes { EncryptionSchema = EncryptionSchema.HybridEcP256Mlkem768Sha256Aes256CbcSha256, Bytes = hybrid.ToByteString() };
    }
  }

  public sealed partial class AsymEncryptedBytesWithKeyId : ProtoBase<AsymEncryptedBytesWithKeyId>
  {
    public static AsymEncryptedBytesWithKeyId Create(AsymEncryptedBytes asymEncryptedBytes, string keyId)
    {
      return new AsymEncryptedBytesWithKeyId { AsymEncryptedBytes = asymEncryptedBytes, KeyId = keyId };
    }
  }

  public sealed partial class PasswordEncryptedBytes : ProtoBase<PasswordEncryptedBytes> { }

  public sealed partial class KdfParams : ProtoBase<KdfParams>
  {
    public static KdfParams Create(KdfType kdfType, KdfParamsArgon2 argon2)
    {
      // KdfParams_ holds the serialized Argon2 parameters. kdfType is not checked against them.
      return new KdfParams { KdfType = kdfType, KdfParams_ = argon2.ToByteString() };
    }
  }

  public sealed partial class KdfParamsArgon2 : ProtoBase<KdfParamsArgon2> { }

  public sealed partial class TypedData : ProtoBase<TypedData>
  {
    public static TypedData Create(ProtoBase data)
    {
      // The tag comes from the object's own GetDataType override, and the payload is its
      // serialized bytes.
      return new TypedData { DataType = data.GetDataType(), DataBytes = data.GetByteString() };
    }

    public CryptoKey AsCryptoKey => As<CryptoKey>(DataType.CryptoKey);
    public CryptoKeyPair AsCryptoKeyPair => As<CryptoKeyPair>(DataType.CryptoKeyPair);
    public CertifiedKeyPair AsCertifiedKeyPair => As<CertifiedKeyPair>(DataType.CertifiedKeyPair);
    public CertifiedPublicKey AsCertifiedPublicKey => As<CertifiedPublicKey>(DataType.CertifiedPublicKey);

    /// <summary>
    /// The tag is checked first and the bytes are parsed only when it matches. For example, data
    /// created from a CryptoKey and read through AsCryptoKeyPair throws "TypedData holds
    /// 'CryptoKey' while 'CryptoKeyPair' was expected".
    /// </summary>
    private T As<T>(DataType expected) where T : ProtoBase, new()
    {
      if (DataType != expected)
      {
        throw new ApplicationException($"TypedData holds '{DataType}' while '{expected}' was expected");
      }
      return Create<T>(DataBytes);
    }
  }

  public sealed partial class TypedDataList : ProtoBase<TypedDataList>
  {
    public static TypedDataList Create(TypedData item)
    {
      var list = new TypedDataList();
      list.Items.Add(item);
      return list;
    }
  }
}

namespace Obvino.Proto
{
  public sealed partial class TypedMessage : ProtoBase<TypedMessage>
  {
    /// <summary>
    /// The message type is a free-form string that is not checked. The first overload copies the
    /// caller's array, and the second stores the serialized message.
    /// </summary>
    public static TypedMessage Create(string messageType, byte[] messageBytes)
    {
      return new TypedMessage { MessageType = messageType, MessageBytes = ByteString.CopyFrom(messageBytes) };
    }

    public static TypedMessage Create(string messageType, ProtoBase message)
    {
      return new TypedMessage { MessageType = messageType, MessageBytes = message.GetByteString() };
    }
  }
}

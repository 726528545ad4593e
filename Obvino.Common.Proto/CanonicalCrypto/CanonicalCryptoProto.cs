/*
 * Adds factories to the generated canonical crypto messages. The ECC key factories take a generic
 * CryptoKey and pass its bytes to the ProtoBase Create overload only after AsKeyOf has checked the
 * algorithm and type, so a wrong key throws an ApplicationException instead of being misparsed.
 * The AES factories copy caller arrays into ByteStrings, so later changes to those arrays do not
 * reach the message. The other partials only bind generated messages to ProtoBase.
 */
using Obvino.Common.Proto.Crypto;
using Obvino.Proto;

namespace Obvino.Common.Proto.CanonicalCrypto
{
  // Helpers of the canonical messages generated from proto/ProtoFiles/CanonicalCrypto.

  public sealed partial class EccPublicKey : ProtoBase<EccPublicKey>
  {
    public static EccPublicKey Create(CryptoKey key) => Create(key.AsKeyOf(KeyAlgo.Ecc, KeyType.Public));
  }

  public sealed partial class EccPrivateKey : ProtoBase<EccPrivateKey>
  {
    public static EccPrivateKey Create(CryptoKey key) => Create(key.AsKeyOf(KeyAlgo.Ecc, KeyType.Private));
  }

  public sealed partial class EccKeyPair : ProtoBase<EccKeyPair> { }

  public sealed partial class HybridEcMlKemPublicKey : ProtoBase<HybridEcMlKemPublicKey> { }

  public sealed partial class HybridEcMlKemPrivateKey : ProtoBase<HybridEcMlKemPrivateKey> { }

  public sealed partial class SigEcDsa : ProtoBase<SigEcDsa> { }

  public sealed partial class AesGcmBytes : ProtoBase<AesGcmBytes>
  {
    public static AesGcmBytes CreateWith(byte[] nonce, int macLength, byte[] bytesWithMac)
    {
      return new AesGcmBytes { Nonce = Google.Protobuf.ByteString.CopyFrom(nonce), MacLength = macLength, BytesWithMac = Google.Protobuf.ByteString.CopyFrom(bytesWithMac) };
    }
  }

  public sealed partial class AesCtrNonAuthBytes : ProtoBase<AesCtrNonAuthBytes>
  {
    public static AesCtrNonAuthBytes CreateWith(byte[] nonce, byte[] bytes)
    {
      return new AesCtrNonAuthBytes { Nonce = Google.Protobuf.ByteString.CopyFrom(nonce), Bytes = Google.Protobuf.ByteString.CopyFrom(bytes) };
    }
  }

  public sealed partial class IesEcP256Sha256Aes256CbcSha256Bytes : ProtoBase<IesEcP256Sha256Aes256CbcSha256Bytes> { }

  public sealed partial class HybridEcP256Mlkem768Sha256Aes256CbcSha256Bytes : ProtoBase<HybridEcP256Mlkem768Sha256Aes256CbcSha256Bytes> { }
}

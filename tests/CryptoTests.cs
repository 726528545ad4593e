using System.Text;
using Google.Protobuf;
using Obvino.Common.Crypto;
using Obvino.Common.Proto.Crypto;
using Org.BouncyCastle.Crypto;
using Xunit;

namespace Zenvafen.Tests;

public class CryptoTests
{
    static readonly byte[] Data = Encoding.UTF8.GetBytes("attack at dawn");
    static readonly byte[] Ad = Encoding.UTF8.GetBytes("CA2MA:1:1.0.0");

    [Fact]
    public void RootOfTrustPubKey_ParsesAsAPublicEccKey()
    {
        var key = CryptoUtils.RootOfTrustPubKey;
        Assert.Equal(KeyType.Public, key.KeyType);
        Assert.Equal(KeyAlgo.Ecc, key.KeyAlgo);
        Assert.Equal(EccCurve.EccSecP256R1, Obvino.Common.Proto.CanonicalCrypto.EccPublicKey.Create(key).EccCurve);
        Assert.True(CryptoUtils.IsRootOfTrustPublicKey(CryptoKey.Create(key.GetBase64String())));
    }

    [Fact]
    public void SymEncrypt_RoundTripsWithAssociatedData_AndRefusesTamperingOrOtherData()
    {
        var key = CryptoUtils.GetRandomSymKey();
        var enc = CryptoUtils.SymEncrypt(Data, key, Ad);

        Assert.Equal(Data, CryptoUtils.SymDecrypt(enc.GetBase64String(), key, Ad));
        Assert.Throws<InvalidCipherTextException>(() => CryptoUtils.SymDecrypt(enc, key, Encoding.UTF8.GetBytes("CA2MA:2:1.0.0")));
        Assert.Throws<InvalidCipherTextException>(() => CryptoUtils.SymDecrypt(enc, CryptoUtils.GetRandomSymKey(), Ad));

        var gcm = Obvino.Common.Proto.CanonicalCrypto.AesGcmBytes.Create(enc.Bytes);
        var flipped = gcm.BytesWithMac.ToByteArray();
        flipped[0] ^= 1;
        gcm.BytesWithMac = ByteString.CopyFrom(flipped);
        var tampered = new SymEncryptedBytes { EncryptionAlgo = enc.EncryptionAlgo, Bytes = gcm.ToByteString() };
        Assert.True(CryptoUtils.TrySymDecrypt(tampered, key, Ad).IsError());
        Assert.Throws<ApplicationException>(() => CryptoUtils.SymEncrypt(Data, CryptoKey.CreateAes(new byte[16])));
    }

    [Fact]
    public void PaddedString_RoundTrips()
    {
        var key = CryptoUtils.GetRandomSymKey();
        var enc = CryptoUtils.SymEncryptPaddedString("s3cr3t ✓", key, Ad);
        Assert.Equal("s3cr3t ✓", CryptoUtils.SymDecryptPaddedString(enc, key, Ad));
        Assert.True(CryptoUtils.TrySymDecryptPaddedString(enc.GetBase64String(), key, null).IsError());
    }

    [Fact]
    public void PasswordEncrypt_Argon2_RoundTrips_AndRefusesAWrongPassword()
    {
        var enc = CryptoUtils.PasswordEncryptCryptoKey(CryptoUtils.GetRandomSymKey(), "correct horse", null);
        Assert.Equal(KdfType.Argon2ID, enc.KdfParams.KdfType);
        var copy = PasswordEncryptedBytes.Create(enc.ToByteArray());

        Assert.Equal(KeyAlgo.Aes256, CryptoUtils.PasswordDecryptCryptoKey(copy, "correct horse", null).KeyAlgo);
        Assert.Throws<InvalidCipherTextException>(() => CryptoUtils.PasswordDecryptCryptoKey(copy, "wrong horse", null));
    }

    [Fact]
    public void HybridAsym_EncryptsForTheKeyId_AndOnlyItsPrivateKeyDecrypts()
    {
        var pair = CryptoUtils.GetRandomAsymCryptoKeyPair(true);
        Assert.Equal(KeyAlgo.HybridEcMlKem, pair.PublicKey.KeyAlgo);

        var enc = CryptoUtils.EncryptAsymWithKeyId(Data, pair.PublicKey);
        Assert.Equal(CryptoUtils.GetPubKeyHashId(pair.PublicKey), enc.KeyId);
        Assert.Equal(EncryptionSchema.HybridEcP256Mlkem768Sha256Aes256CbcSha256, enc.AsymEncryptedBytes.EncryptionSchema);

        var parsed = AsymEncryptedBytesWithKeyId.Create(enc.GetByteString());
        Assert.Equal(Data, CryptoUtils.DecryptAsym(parsed.AsymEncryptedBytes, pair.PrivateKey));

        var other = CryptoUtils.GetRandomAsymCryptoKeyPair(true);
        Assert.Throws<InvalidCipherTextException>(() => CryptoUtils.DecryptAsym(parsed.AsymEncryptedBytes, other.PrivateKey));
        Assert.Throws<ArgumentException>(() => CryptoUtils.DecryptAsymHybrid(parsed.AsymEncryptedBytes, CryptoUtils.GetRandomAsymCryptoKeyPair().PrivateKey));
    }

    [Fact]
    public void HashIds_AreStableUrlSafeAndKeyed()
    {
        var pair = CryptoUtils.GetRandomAsymCryptoKeyPair(true);
        var id = CryptoUtils.GetPubKeyHashId(pair.PublicKey);
        Assert.Equal(id, CryptoUtils.GetPubKeyHashId(CryptoKey.Create(pair.PublicKey.ToByteArray())));
        Assert.DoesNotContain("/", id);
        Assert.DoesNotContain("+", id);
        Assert.Throws<Org.BouncyCastle.Security.InvalidParameterException>(() => CryptoUtils.GetPubKeyHashId(pair.PrivateKey));

        var bytes = pair.PublicKey.GetByteArray();
        Assert.Equal(CryptoUtils.GetTunnelHashId(bytes), CryptoUtils.GetTunnelHashId((byte[])bytes.Clone()));
        Assert.NotEqual(CryptoUtils.GetTunnelHashId(bytes), CryptoUtils.GetTunnelHashId(CryptoUtils.GetRandomAsymCryptoKeyPair(true).PublicKey.GetByteArray()));
        Assert.True(CryptoUtils.Test_GetPubKeyHashId());
    }
}

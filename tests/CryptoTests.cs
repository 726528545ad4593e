/*
 * Exercises CryptoUtils end to end: root-of-trust key parsing, symmetric encryption bound to
 * associated data, padded strings, password-based key wrapping, hybrid asymmetric encryption,
 * public-key hash ids, ECDSA verification and certificate validation against a cache. Each test
 * builds its own keys. The only shared state is the two read-only byte arrays. Failures show up in
 * two ways: the plain methods throw exceptions, while the Try variants return an error result that
 * the tests check with IsError.
 */
using System.Text;
using Google.Protobuf;
using Obvino.Common.Crypto;
using Obvino.Common.Proto.Crypto;
using Obvino.Common.Crypto.Certificate;
using Org.BouncyCastle.Asn1.Sec;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Security;
using Xunit;

namespace Zenvafen.Tests;

public class CryptoTests
{
    /// <summary>
    /// Plaintext shared by several tests, encoded as UTF-8.
    /// </summary>
    static readonly byte[] Data = Encoding.UTF8.GetBytes("attack at dawn");
    /// <summary>
    /// Associated data that binds the ciphertext to its context; the test below changes only its
    /// middle field and decryption then fails.
    /// </summary>
    static readonly byte[] Ad = Encoding.UTF8.GetBytes("CA2MA:1:1.0.0");

    [Fact]
    public void RootOfTrustPubKey_ParsesAsAPublicEccKey()
    {
        var key = CryptoUtils.RootOfTrustPubKey;
        Assert.Equal(KeyType.Public, key.KeyType);
        Assert.Equal(KeyAlgo.Ecc, key.KeyAlgo);
        Assert.Equal(EccCurve.EccSecP256R1, Obvino.Common.Proto.CanonicalCrypto.EccPublicKey.Create(key).EccCurve);
        // The key must survive a base64 round trip and still be recognised as the root of trust.
        Assert.True(CryptoUtils.IsRootOfTrustPublicKey(CryptoKey.Create(key.GetBase64String())));
    }

    [Fact]
    public void SymEncrypt_RoundTripsWithAssociatedData_AndRefusesTamperingOrOtherData()
    {
        var key = CryptoUtils.GetRandomSymKey();
        var enc = CryptoUtils.SymEncrypt(Data, key, Ad);

        // SymDecrypt accepts the base64 string form as well as the encrypted object itself.
        Assert.Equal(Data, CryptoUtils.SymDecrypt(enc.GetBase64String(), key, Ad));
        Assert.Throws<InvalidCipherTextException>(() => CryptoUtils.SymDecrypt(enc, key, Encoding.UTF8.GetBytes("CA2MA:2:1.0.0")));
        Assert.Throws<InvalidCipherTextException>(() => CryptoUtils.SymDecrypt(enc, CryptoUtils.GetRandomSymKey(), Ad));

        // Flips the lowest bit of the first byte of the ciphertext-with-MAC and rewraps it with
        // the same algorithm, so the only change is inside the authenticated bytes.
        var gcm = Obvino.Common.Proto.CanonicalCrypto.AesGcmBytes.Create(enc.Bytes);
        var flipped = gcm.BytesWithMac.ToByteArray();
        flipped[0] ^= 1;
        gcm.BytesWithMac = ByteString.CopyFrom(flipped);
        var tampered = new SymEncryptedBytes { EncryptionAlgo = enc.EncryptionAlgo, Bytes = gcm.ToByteString() };
        // TrySymDecrypt reports tampering as an error result instead of throwing.
        Assert.True(CryptoUtils.TrySymDecrypt(tampered, key, Ad).IsError());
        // A 16-byte AES key makes SymEncrypt throw ApplicationException, unlike the random keys
        // used above.
        Assert.Throws<ApplicationException>(() => CryptoUtils.SymEncrypt(Data, CryptoKey.CreateAes(new byte[16])));
    }

    [Fact]
    public void PaddedString_RoundTrips()
    {
        var key = CryptoUtils.GetRandomSymKey();
        var enc = CryptoUtils.SymEncryptPaddedString("s3cr3t ✓", key, Ad);
        Assert.Equal("s3cr3t ✓", CryptoUtils.SymDecryptPaddedString(enc, key, Ad));
        // Passing null associated data where Ad was used for encryption yields an error result, so
        // the padded-string path is bound to the associated data too.
        Assert.True(CryptoUtils.TrySymDecryptPaddedString(enc.GetBase64String(), key, null).IsError());
    }

    [Fact]
    public void PasswordEncrypt_Argon2_RoundTrips_AndRefusesAWrongPassword()
    {
        // With a null third argument the KDF chosen is Argon2ID, as asserted next.
        var enc = CryptoUtils.PasswordEncryptCryptoKey(CryptoUtils.GetRandomSymKey(), "correct horse", null);
        Assert.Equal(KdfType.Argon2ID, enc.KdfParams.KdfType);
        // Serialising and reparsing the result shows that the KDF parameters and ciphertext
        // survive a byte round trip.
        var copy = PasswordEncryptedBytes.Create(enc.ToByteArray());

        Assert.Equal(KeyAlgo.Aes256, CryptoUtils.PasswordDecryptCryptoKey(copy, "correct horse", null).KeyAlgo);
        // A wrong password fails like tampered ciphertext, with InvalidCipherTextException.
        Assert.Throws<InvalidCipherTextException>(() => CryptoUtils.PasswordDecryptCryptoKey(copy, "wrong horse", null));
    }

    [Fact]
    public void HybridAsym_EncryptsForTheKeyId_AndOnlyItsPrivateKeyDecrypts()
    {
        var pair = CryptoUtils.GetRandomAsymCryptoKeyPair(true);
        Assert.Equal(KeyAlgo.HybridEcMlKem, pair.PublicKey.KeyAlgo);

        var enc = CryptoUtils.EncryptAsymWithKeyId(Data, pair.PublicKey);
        // The envelope's KeyId is the public key's hash id.
        Assert.Equal(CryptoUtils.GetPubKeyHashId(pair.PublicKey), enc.KeyId);
        Assert.Equal(EncryptionSchema.HybridEcP256Mlkem768Sha256Aes256CbcSha256, enc.AsymEncryptedBytes.EncryptionSchema);

        var parsed = AsymEncryptedBytesWithKeyId.Create(enc.GetByteString());
        Assert.Equal(Data, CryptoUtils.DecryptAsym(parsed.AsymEncryptedBytes, pair.PrivateKey));

        var other = CryptoUtils.GetRandomAsymCryptoKeyPair(true);
        Assert.Throws<InvalidCipherTextException>(() => CryptoUtils.DecryptAsym(parsed.AsymEncryptedBytes, other.PrivateKey));
        // A key pair made without the true flag is refused by the hybrid path with
        // ArgumentException rather than a cipher error.
        Assert.Throws<ArgumentException>(() => CryptoUtils.DecryptAsymHybrid(parsed.AsymEncryptedBytes, CryptoUtils.GetRandomAsymCryptoKeyPair().PrivateKey));
    }

    [Fact]
    public void HashIds_AreStableUrlSafeAndKeyed()
    {
        var pair = CryptoUtils.GetRandomAsymCryptoKeyPair(true);
        var id = CryptoUtils.GetPubKeyHashId(pair.PublicKey);
        // The id depends on the key's content, so a reparsed copy gives the same value.
        Assert.Equal(id, CryptoUtils.GetPubKeyHashId(CryptoKey.Create(pair.PublicKey.ToByteArray())));
        // No "/" or "+" means the id is safe to place in a URL.
        Assert.DoesNotContain("/", id);
        Assert.DoesNotContain("+", id);
        Assert.Throws<Org.BouncyCastle.Security.InvalidParameterException>(() => CryptoUtils.GetPubKeyHashId(pair.PrivateKey));

        var bytes = pair.PublicKey.GetByteArray();
        // A cloned array gives the same id, so the id follows the bytes and not the array
        // reference.
        Assert.Equal(CryptoUtils.GetTunnelHashId(bytes), CryptoUtils.GetTunnelHashId((byte[])bytes.Clone()));
        Assert.NotEqual(CryptoUtils.GetTunnelHashId(bytes), CryptoUtils.GetTunnelHashId(CryptoUtils.GetRandomAsymCryptoKeyPair(true).PublicKey.GetByteArray()));
        Assert.True(CryptoUtils.Test_GetPubKeyHashId());
    }

    [Fact]
    public void EcDsa_VerifiesTheWholeSignedTextOnly()
    {
        // Signs with BouncyCastle directly, over the SHA-256 digest of the UTF-8 text on P-256, so
        // the signature does not come from CryptoUtils.
        var generator = new ECKeyPairGenerator();
        generator.Init(new ECKeyGenerationParameters(SecObjectIdentifiers.SecP256r1, new SecureRandom()));
        var pair = generator.GenerateKeyPair();
        var signer = new ECDsaSigner();
        signer.Init(true, pair.Private);
        var text = new string('x', 40) + " signed";
        var sig = signer.GenerateSignature(DigestUtilities.CalculateDigest("SHA-256", Encoding.UTF8.GetBytes(text)));

        Assert.True(CryptoUtils.VerifyEcDsa(text, sig, (ECPublicKeyParameters)pair.Public));
        // Only the suffix after the same 40-character prefix differs, so verification must cover
        // the whole text.
        Assert.False(CryptoUtils.VerifyEcDsa(new string('x', 40) + " forged", sig, (ECPublicKeyParameters)pair.Public));
    }

    [Fact]
    public void ACachedCertificate_ThatHasSinceExpired_IsRefused()
    {
        var root = CryptoUtils.GetRandomSelfSignedKeyPair("ca.root.");
        // The date one day in the past is what the assertions below treat as already expired.
        var cert = CryptoUtils.GetRandomCertifiedKeyPair(root.KeyPair.PrivateKey, root.Certificate, "example.test", "ca", "ca.public.", DateTime.UtcNow.AddDays(-1)).Certificate;
        // It was validated and cached while it was still in date.
        var cache = new CertCache();
        // Key32 comes from the certificate data's hash code and the subject list is empty, so the
        // certificate is found in the cache.
        cache.AddItem(new CertCacheItem { CertificateData = cert.CertificateData, Key32 = cert.CertificateData.GetHashCode(), Subjects = new SubjectsList(null) });

        var context = new CertContext();
        context.Validate(cert, cache);
        // A cache hit does not skip the expiry check.
        Assert.False(context.IsValid);
        Assert.Contains("expired", context.ErrorMessage);
    }
}

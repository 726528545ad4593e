/*
 * Collects the program's cryptographic helpers in one static class. It covers secure random
 * values, Argon2 key derivation, secp256r1/secp384r1 key generation, ECDSA signatures over hashes,
 * certificate and role-path checks, AES-GCM symmetric encryption, ECIES and hybrid ML-KEM plus
 * ECDH public-key encryption, and password-based encryption of keys and typed data. Higher-level
 * calls are chains of the lower ones. PasswordEncrypt derives a key with DeriveAesKey and passes
 * it to SymEncrypt, which calls EncryptWithAesGcm. VerifyCertifiedSig checks the signature with
 * VerifyHashSig before handing the signing certificate to CertContext.Validate. Encrypted and
 * signed results are protobuf wrappers that carry the nonce, algorithm tag, salt, KDF settings or
 * signing certificate the reverse call needs. So the decrypt and verify methods take those
 * wrappers back rather than bare byte arrays.
 */
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Sec;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Agreement.Kdf;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Kems;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Math.EC;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Obvino.Common.Crypto.Certificate;
using Obvino.Models.Http;
using Obvino.Proto;
using Obvino.Common.Proto.Crypto;
using Obvino.Shared.Core;
using Obvino.Proto.Discovery;
using Obvino.Proto.Messaging;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace Obvino.Common.Crypto
{
    /// <summary>
    /// Every member is static. Each cipher, digest, MAC and SecureRandom is created inside the call
    /// that uses it, so concurrent callers never share generator or cipher state. The only shared
    /// values are the root key below, a fixed byte array, and the CertCache.Instance passed to
    /// certificate validation.
    /// </summary>
    public static class CryptoUtils
    {
        /// <summary>
        /// The single key IsRootOfTrustPublicKey accepts. It is built from its serialized form
        /// once, when the class is first used.
        /// </summary>
        public static readonly CryptoKey RootOfTrustPubKey = CryptoKey.Create("CAEQAxpHCiEAmJ2Eq0Bn0V+whFS9PltEqU9C7nEfEoX5f5gNaEzFlyMSIFBtVRgoUPQzotuQ/WxGBFOq1cnIFXoW3yPiD6iJiu2AGAE=");
        /// <summary>
        /// GCM tag length in bytes. AeadParameters takes the length in bits, hence the "* 8" at
        /// each use (16 bytes → 128-bit tag). DecryptWithAesGcm rejects any stored tag length below
        /// this value.
        /// </summary>
        const int AES_GCM_MAC_SIZE_BYTES = 16;

        #region Basics

        #region Public Please

        #region Root of Trust verification

        /// <summary>
        /// Verifies that the Certificate is:
        ///     - containing Root of Trust public key
        ///     - self signed by that pub key
        ///     - has correct key role
        /// </summary>
        /// <param name="certificate"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool IsRootOfTrust(this Obvino.Common.Proto.Crypto.Certificate certificate, out string errorMessage, CertifiedPublicKey cpk = null)
        {
            // With no CertifiedPublicKey supplied, it is read from the certificate itself. A
            // caller that already holds the parsed value can pass it in instead.
            if (cpk == null) cpk = certificate.AsCertifiedPublicKey;

            // The three checks run in a fixed order and stop at the first failure, so errorMessage
            // names only the first problem found: key membership, then self-signature, then key
            // role.
            if (!IsRootOfTrustPublicKey(cpk.PublicKey))
            {
                errorMessage = "Invalid Root-Of-Trust Public Key - certificate contains Public Key that does not belong to Root-Of-Trust list of keys";
                return false;
            }
            // The signature is checked against the certificate's own public key, not the key
            // inside CertifyingSig.SigCertificate, which is what makes this a self-signature test.
            // A certificate with no CertifyingSig fails here.
            if (!VerifyCertificateHashSigWithTrustedPubKey(certificate, cpk.PublicKey))
            {
                errorMessage = "Invalid Root-Of-Trust self-signing signature'";
                return false;
            }
            // The role must match exactly, trailing dot included, so "ca.root" without the dot is
            // rejected.
            if (cpk.KeyRole != "ca.root.")
            {
                errorMessage = $"Invalid Root-Of-Trust KeyRole - got KeyRole='{cpk.KeyRole}' while expecting 'ca.root.'";
                return false;
            }
            errorMessage = null;
            return true;
        }

        public static bool IsRootOfTrustPublicKey(CertifiedKeyPair ckp)
        {
            // Only the public half of the pair is compared. The certificate held in the
            // CertifiedKeyPair plays no part.
            return IsRootOfTrustPublicKey(ckp.KeyPair.PublicKey);
        }

        public static bool IsRootOfTrustPublicKey(CryptoKey key)
        {
            // Root membership is decided by CryptoKey equality with the single RootOfTrustPubKey,
            // so a key with the same curve point but a different CryptoKey value fails.
            return key.Equals(RootOfTrustPubKey);
        }

        #endregion

        #region Crypto-Secure Random Bytes

        /// <summary>
        /// length is a byte count: GetRandomBytes(32) returns 32 bytes. A new SecureRandom is made
        /// for each call.
        /// </summary>
        public static byte[] GetRandomBytes(int length)
        {
            var rng = new SecureRandom();
            return rng.GenerateSeed(length);
        }

        /// <summary>
        /// Base64 of n bytes has 4*ceil(n/3) characters, so 64 random bytes, as PasswordEncrypt
        /// asks for, become an 88-character string.
        /// </summary>
        public static string GetRandomBytesToString(int bytesLength)
        {
            return Convert.ToBase64String(GetRandomBytes(bytesLength));
        }

        public static ByteString GetRandomBytesToByteString(int bytesLength)
        {
            return ByteString.CopyFrom(GetRandomBytes(bytesLength));
        }

        /// <summary>
        /// Draws as many random bytes as characters wanted and cuts the Base64 text to that length.
        /// Base64 of n bytes always has at least n characters before any '=' padding. So the
        /// Substring never runs past the end, and the result can contain '+' and '/' but never '='.
        /// Example: 10 characters come from 10 bytes whose 16-character Base64 is cut to its first
        /// 10.
        /// </summary>
        public static string GetRandomBytesToStringLength(int stringLength)
        {
            byte[] randomBytes = GetRandomBytes(stringLength);

            return Convert.ToBase64String(randomBytes).Substring(0, stringLength);
        }

        /// <summary>
        /// Each letter is picked on its own through GetSecureRandomIndex, so the result has exactly
        /// length characters from a to z and is empty when length is 0.
        /// </summary>
        public static string GetRandomLowercaseLetters(int length)
        {
            const string chars = "abcdefghijklmnopqrstuvwxyz";

            var sb = new StringBuilder(length);
            for (int i = 0; i < length; i++)
                sb.Append(chars[GetSecureRandomIndex(chars)]);

            return sb.ToString();

        }

        /// <summary>
        /// Builds one mandatory character from each of the four sets, then length-4 characters
        /// drawn from their 91-character union, and shuffles the whole string so the mandatory ones
        /// are not always in the first four places. Example: length 12 gives 4 mandatory picks plus
        /// 8 pooled picks. A length below 4 still yields 4 characters, because the mandatory picks
        /// are always appended.
        /// </summary>
        public static string GetRandomPassword(int length)
        {
            // Common character sets
            const string lowerChars = "abcdefghijklmnopqrstuvwxyz";
            const string upperChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            const string digits = "0123456789";
            const string symbols = "!@#$%^&*()-_=+[]{};:'\",.<>?/~";
            // Upper, lower, digits and the 29 symbols add up to 91 characters. Every pooled pick
            // indexes into this combined string.
            string allChars = upperChars + lowerChars + digits + symbols;

            // Get one secure char from each category for mandatory inclusion

            char guaranteedUpper = upperChars[GetSecureRandomIndex(upperChars)];
            char guaranteedLower = lowerChars[GetSecureRandomIndex(lowerChars)];
            char guaranteedDigit = digits[GetSecureRandomIndex(digits)];
            char guaranteedSymbol = symbols[GetSecureRandomIndex(symbols)];

            StringBuilder sb = new StringBuilder();
            sb.Append(guaranteedUpper);
            sb.Append(guaranteedLower);
            sb.Append(guaranteedDigit);
            sb.Append(guaranteedSymbol);

            // Fill the rest
            for (int i = 4; i < length; i++)
            {
                int index = GetSecureRandomIndex(allChars);
                sb.Append(allChars[index]);
            }

            // Without this shuffle the output would always begin with upper, lower, digit, symbol
            // in that order.
            return RandomizeString(sb.ToString());
        }

        /// <summary>
        /// SecureRandom.Next(n) returns a value in [0, n), so the index is always valid for any
        /// non-empty source string.
        /// </summary>
        private static int GetSecureRandomIndex(string source)
        {
            SecureRandom sr = new SecureRandom();
            return sr.Next(source.Length);
        }

        /// <summary>
        /// Fisher–Yates shuffle. Walking from the end, each position i swaps with a random j in [0,
        /// i], which makes every ordering equally likely. Strings of length 0 or 1 come back
        /// unchanged because the loop never runs.
        /// </summary>
        public static string RandomizeString(string input)
        {
            char[] array = input.ToCharArray();
            Random rng = new SecureRandom();

            for (int i = array.Length - 1; i > 0; i--)
            {
                // Next's upper bound is exclusive, so i + 1 lets j equal i and a character may
                // stay where it is. Bounding at i would rule that out and skew the shuffle.
                int j = rng.Next(0, i + 1);
                char tempItem = array[i];
                array[i] = array[j];
                array[j] = tempItem;
            }

            return new string(array);
        }

        #endregion

        #region StringToBytes, BytesToString

        /// <summary>
        /// The UTF-8 encoding of the text. PasswordEncrypt, Argon2 and username hashing all depend
        /// on these bytes, so the same text always gives the same key or hash.
        /// </summary>
        public static byte[] GetBytesFromUtfString(string utf8String)
        {
            return System.Text.Encoding.UTF8.GetBytes(utf8String);
        }

        public static string GetUtfStringFromBytes(byte[] bytes)
        {
            // Bytes that are not valid UTF-8 decode to replacement characters instead of throwing.
            return System.Text.Encoding.UTF8.GetString(bytes);
        }

        #endregion

        #region KDF

        /// <summary>
        /// A 128-byte Argon2 output. Its cost and uniqueness come entirely from the KdfParams, salt
        /// and domain the caller passes.
        /// </summary>
        public static byte[] GetPasswordHash(string password, string saltBase64, KdfParams kdfParams, string derivationDomain)
        {
            return DeriveBytes(128, password, saltBase64, kdfParams, derivationDomain);
        }

        public static byte[] DeriveBytes(int length, string password, string saltBase64, KdfParams kdfParams, string derivationDomain)
        {
            // The domain is prepended to the password before derivation, so one password under two
            // domains gives unrelated outputs. A null domain adds nothing, because C#
            // concatenation treats null as an empty string.
            string derivationPassword = derivationDomain + password;
            // Only the two Argon2 variants are handled. Both decode the same KdfParamsArgon2
            // settings from KdfParams_ and differ only in the variant constant. Any other KdfType
            // falls through to the ArgumentException below.
            switch (kdfParams.KdfType)
            {
                case KdfType.Argon2I:
                    return DeriveBytesArgon2(length, derivationPassword, saltBase64, KdfParamsArgon2.Create(kdfParams.KdfParams_), Argon2Parameters.Argon2i);
                case KdfType.Argon2ID:
                    return DeriveBytesArgon2(length, derivationPassword, saltBase64, KdfParamsArgon2.Create(kdfParams.KdfParams_), Argon2Parameters.Argon2id);
            }
            throw new ArgumentException($"Not supported KdfType='{kdfParams.KdfType}'");
        }

        /// <summary>
        /// The password is UTF-8 encoded and the salt Base64-decoded, so a salt that is not valid
        /// Base64 makes FromBase64String throw before any hashing. The memory setting is a power of
        /// two in kilobytes: MemoryPowerOf2 = 16 means 65536 KB, 13 means 8192 KB.
        /// </summary>
        public static byte[] DeriveBytesArgon2(int length, string password, string saltBase64, KdfParamsArgon2 kdfParams, int argonType)
        {
            byte[] passwordInputBytes = CryptoUtils.GetBytesFromUtfString(password);
            byte[] saltBytes = Convert.FromBase64String(saltBase64);
            // A missing AssociatedData value is treated as an empty array, so both give the same
            // key.
            byte[] associatedDataBytes = (kdfParams.AssociatedData ?? ByteString.Empty).ToByteArray();

            // Every setting here (variant, salt, lanes, memory, iterations, additional data)
            // changes the output. Decryption must rebuild exactly the same parameters from the
            // stored KdfParams and salt.
            var argon2Params = new Argon2Parameters
                .Builder(argonType)
                .WithSalt(saltBytes)
                .WithParallelism(kdfParams.Parallelism)
                .WithMemoryPowOfTwo(kdfParams.MemoryPowerOf2)
                .WithIterations(kdfParams.Iterations)
                .WithAdditional(associatedDataBytes)
                .Build();

            var generator = new Argon2BytesGenerator();
            generator.Init(argon2Params);

            byte[] derivedKey = new byte[length];
            // GenerateBytes fills exactly the requested length, so callers choose the output size
            // by length alone: 32 bytes for an AES-256 key, 128 for GetPasswordHash.
            generator.GenerateBytes(passwordInputBytes, derivedKey, 0, derivedKey.Length);

            return derivedKey;
        }

        /// <summary>
        /// The 32-byte output is wrapped as an AES key, the only size SymEncrypt and
        /// DecryptWithAesGcm accept.
        /// </summary>
        public static CryptoKey DeriveAesKey(string password, string saltBase64, KdfParams kdfParams, string derivationDomain)
        {
            return CryptoKey.CreateAes(DeriveBytes(32, password, saltBase64, kdfParams, derivationDomain));
        }

        #endregion

        #region Get ECC Curve

        /// <summary>
        /// Maps the two supported curves to SEC names. Every other enum value gives null.
        /// </summary>
        public static string GetSecCurveName(EccCurve eccCurve)
        {
            return eccCurve switch
            {
                EccCurve.EccSecP256R1 => "secp256r1",
                EccCurve.EccSecC384R1 => "secp384r1",
                _ => null,
            };
        }

        /// <summary>
        /// Looks up the named curve. Its Curve, G, N and H values feed every ECDomainParameters
        /// built in this class.
        /// </summary>
        public static X9ECParameters GetEccCurve(EccCurve eccCurve)
        {
            return Org.BouncyCastle.Asn1.Sec.SecNamedCurves.GetByName(GetSecCurveName(eccCurve));
        }

        #endregion

        #region ECC KeyPair from Password

        /// <summary>
        /// Deterministic: the same password, salt and curve always give the same key pair, because
        /// the private scalar comes from Argon2 and the public key is computed from it.
        /// </summary>
        public static Obvino.Common.Proto.CanonicalCrypto.EccKeyPair DeriveEccKeyPair(string password, string saltBase64, EccCurve eccCurve)
        {
            _ = GetEccCurve(eccCurve);

            var keyPair = new Obvino.Common.Proto.CanonicalCrypto.EccKeyPair();

            // The private key must be set first, because CalculateEccPublicKey reads its curve and
            // scalar.
            keyPair.PrivateKey = DeriveEccPrivateKey(password, saltBase64, eccCurve);
            keyPair.PublicKey = CalculateEccPublicKey(keyPair.PrivateKey);

            return keyPair;
        }

        /// <summary>
        /// The Argon2i settings are fixed in code rather than read from KdfParams. They are 2
        /// lanes, 8192 KB of memory (1 &lt;&lt; 13), 3 iterations and a fixed UTF-8 additional-data
        /// string. Changing any one of them changes every key derived from an existing password and
        /// salt.
        /// </summary>
        public static Obvino.Common.Proto.CanonicalCrypto.EccPrivateKey DeriveEccPrivateKey(string password, string saltBase64, EccCurve eccCurve)
        {
            byte[] passwordInputBytes = CryptoUtils.GetBytesFromUtfString(password);
            byte[] saltBytes = Convert.FromBase64String(saltBase64);
            byte[] associatedDataBytes = CryptoUtils.GetBytesFromUtfString("1234");

            var argon2Params = new Argon2Parameters
                .Builder(Argon2Parameters.Argon2i)
                .WithSalt(saltBytes)
                .WithParallelism(2)
                .WithMemoryAsKB(1 << 13)
                .WithIterations(3)
                .WithAdditional(associatedDataBytes)
                .Build();

            X9ECParameters curveParams = GetEccCurve(eccCurve);
            ECDomainParameters domain = new ECDomainParameters(curveParams.Curve, curveParams.G, curveParams.N, curveParams.H);

            // The Argon2 output is as long as the curve order in bytes: 32 for secp256r1, 48 for
            // secp384r1.
            int byteLength = curveParams.N.ToByteArrayUnsigned().Length;

            var generator = new Argon2BytesGenerator();
            generator.Init(argon2Params);

            byte[] derivedKey = new byte[byteLength];
            generator.GenerateBytes(passwordInputBytes, derivedKey, 0, derivedKey.Length);

            // The bytes are read as an unsigned big-endian number and reduced modulo N. That puts
            // d in [0, N-1], leaving only 0 to reject.
            BigInteger d = new BigInteger(1, derivedKey).Mod(curveParams.N);

            // Retrying would not help: the derivation is deterministic, so the same password and
            // salt always lead back to the same d.
            if (d.CompareTo(BigInteger.One) < 0) // we hit possibility of low probability d => 0
            {
                throw new ApplicationException("possibility of this ever happening is extemelly low but if you see this then please try some different password ");
            }

            // BouncyCastle's own range check on the scalar, run before the value is stored.
            domain.ValidatePrivateScalar(d);

            // D is stored with ToByteArray, the signed two's-complement form. It gains a leading
            // zero byte when the top bit is set, so a P-256 scalar can take 33 bytes, and it is
            // shorter when the high bytes are zero. Readers use new BigInteger(1, ...), which
            // accepts all of these forms.
            return new Obvino.Common.Proto.CanonicalCrypto.EccPrivateKey()
            {
                D = ByteString.CopyFrom(d.ToByteArray()),
                EccCurve = eccCurve
            };
        }

        [Conditional("DEBUG")]
        public static void DebugCompare(BigInteger a, BigInteger b, string labelA, string labelB)
        {
            var sb = new StringBuilder();

            sb.AppendLine($"{labelA}.CompareTo({labelB}) = {(a.CompareTo(b))}");
            sb.AppendLine($"{labelA}.SignValue = {a.SignValue}, {labelB}.SignValue = {b.SignValue}");
            sb.AppendLine($"{labelA}.BitLength = {a.BitLength}, {labelB}.BitLength = {b.BitLength}");

            Console.WriteLine(sb.ToString());
        }

        /// <summary>
        /// Computes Q = d·G on the curve named by the private key and stores the affine X and Y,
        /// which GetPubKeyPoint later passes back to CreatePoint.
        /// </summary>
        public static Obvino.Common.Proto.CanonicalCrypto.EccPublicKey CalculateEccPublicKey(Obvino.Common.Proto.CanonicalCrypto.EccPrivateKey ccPrivKey)
        {
            var ccPubKey = new Obvino.Common.Proto.CanonicalCrypto.EccPublicKey()
            {
                EccCurve = ccPrivKey.EccCurve,
            };

            X9ECParameters curveParams = GetEccCurve(ccPrivKey.EccCurve);
            ECDomainParameters domain = new ECDomainParameters(curveParams.Curve, curveParams.G, curveParams.N, curveParams.H);

            BigInteger d = new BigInteger(1, ccPrivKey.D.ToByteArray());

            // CompareTo returns -1 only when d < N, so any scalar equal to or above the curve
            // order throws here.
            if (d.CompareTo(curveParams.N) != -1) // -1 means d < n
            {
                throw new ApplicationException("we have created invalid ECC PrivateKey: d > n which is wrong");
            }

            var ccPrivKeyParams = new ECPrivateKeyParameters(d, domain);

            // Normalize turns the point into affine form before its coordinates are read. Without
            // it, the X and Y fields could hold projective values that do not describe the point
            // on their own.
            ECPublicKeyParameters ccPubKeyParams = new ECPublicKeyParameters(curveParams.G.Multiply(new BigInteger(1, ccPrivKey.D.ToByteArray())).Normalize(), domain);

            // Coordinates use the same signed ToByteArray form as D, so a coordinate may carry a
            // leading zero byte or be shorter than the field size. GetPubKeyPoint reads them
            // unsigned, so both sides agree.
            byte[] pubX = ccPubKeyParams.Q.XCoord.ToBigInteger().ToByteArray();
            byte[] pubY = ccPubKeyParams.Q.YCoord.ToBigInteger().ToByteArray();

            ccPubKey.XQ = ByteString.CopyFrom(pubX);
            ccPubKey.YQ = ByteString.CopyFrom(pubY);

            return ccPubKey;
        }

        /// <summary>
        /// 32 fresh random bytes tagged Aes256. That is the length SymEncrypt demands.
        /// </summary>
        public static CryptoKey GetRandomSymKey()
        {
            byte[] keyBytes = CryptoUtils.GetRandomBytes(32);

            return new CryptoKey
            {
                KeyAlgo = KeyAlgo.Aes256,
                KeyBytes = ByteString.CopyFrom(keyBytes),
            };
        }


        #endregion

        #region Asymmetric crypto (ECC Secp256k1 + AES GCM)

        /// <summary>
        /// The same reduction as DeriveEccPrivateKey, but the bytes come from SecureRandom, so each
        /// call gives a new, unrelated key.
        /// </summary>
        public static Obvino.Common.Proto.CanonicalCrypto.EccPrivateKey GetRandomEccPrivateKey(EccCurve eccCurve)
        {
            X9ECParameters curveParams = GetEccCurve(eccCurve);
            ECDomainParameters domain = new ECDomainParameters(curveParams.Curve, curveParams.G, curveParams.N, curveParams.H);

            // The random input is as long as the order, for example 32 bytes on secp256r1 and 48
            // on secp384r1.
            byte[] randomBytes = CryptoUtils.GetRandomBytes(curveParams.N.ToByteArrayUnsigned().Length);

            BigInteger d = new BigInteger(1, randomBytes).Mod(curveParams.N);

            // Here a zero scalar needs random bytes that reduce to exactly 0, which happens with
            // probability about 1/N.
            if (d.CompareTo(BigInteger.One) < 0) // we hit possibility of low probability d => 0
            {
                throw new ApplicationException("possibility of this ever happening is extemelly low but if you see this then please try some different password ");
            }

            // BouncyCastle's own range check on the scalar before it is stored.
            domain.ValidatePrivateScalar(d);

            // Stored in the same signed form as derived keys, so CalculateEccPublicKey and Sign
            // treat random and derived keys alike.
            return new Obvino.Common.Proto.CanonicalCrypto.EccPrivateKey()
            {
                D = ByteString.CopyFrom(d.ToByteArray()),
                EccCurve = eccCurve
            };
        }

        /// <summary>
        /// Defaults to secp256r1. EncryptAsym uses this overload for its ephemeral key.
        /// </summary>
        public static Obvino.Common.Proto.CanonicalCrypto.EccKeyPair GetRandomEccKeyPair()
        {
            return GetRandomEccKeyPair(EccCurve.EccSecP256R1);
        }

        /// <summary>
        /// The ECC part is always secp256r1. With postQuantum, an ML-KEM-768 pair is generated
        /// separately and CreateWith joins the two into one CryptoKeyPair.
        /// </summary>
        public static CryptoKeyPair GetRandomAsymCryptoKeyPair(bool postQuantum = false)
        {
            CryptoKeyPair eccKeyPair = CryptoKeyPair.Create(GetRandomEccKeyPair(EccCurve.EccSecP256R1));

            // The default path returns the ECC pair alone. GetRandomSelfSignedKeyPair and the
            // hybrid encryption's sender key both take this path.
            if (postQuantum == false)
            {
                return eccKeyPair;
            }
            
            // The ML-KEM pair is generated independently of the ECC pair, with its own
            // SecureRandom.
            CryptoKeyPair mlKemKeyPair = GetRandomMlKemKeyPair();

            // The combined pair is what EncryptAsym later recognises through
            // KeyAlgo.HybridEcMlKem.
            return CryptoKeyPair.CreateWith(eccKeyPair, mlKemKeyPair);
        }

        /// <summary>
        /// Generates an ML-KEM-768 pair with a fresh SecureRandom and stores both halves in their
        /// BouncyCastle encodings, tagged MlKem768 with the matching key type.
        /// </summary>
        public static CryptoKeyPair GetRandomMlKemKeyPair()
        {
            var rnd = new SecureRandom();
            var kemGen = new MLKemKeyPairGenerator();
            // The parameter set must match the ml_kem_768 encapsulator and decapsulator used in
            // the hybrid helpers, or decapsulation fails.
            kemGen.Init(new MLKemKeyGenerationParameters(rnd, MLKemParameters.ml_kem_768));

            AsymmetricCipherKeyPair kemKeyPair = kemGen.GenerateKeyPair();

            // GetEncoded gives the library's byte form of each key. These bytes are what the
            // hybrid helpers decode back into key parameters.
            byte[] privateKeyBytes = ((MLKemPrivateKeyParameters)kemKeyPair.Private).GetEncoded();
            byte[] publicKeyBytes = ((MLKemPublicKeyParameters)kemKeyPair.Public).GetEncoded();

            return new CryptoKeyPair()
            {
                PrivateKey = CryptoKey.CreateWith(privateKeyBytes, KeyAlgo.MlKem768, KeyType.Private),
                PublicKey = CryptoKey.CreateWith(publicKeyBytes, KeyAlgo.MlKem768, KeyType.Public)
            };
        }

        /// <summary>
        /// Generates the private key first and derives the public key from it, so the two halves
        /// always match.
        /// </summary>
        public static Obvino.Common.Proto.CanonicalCrypto.EccKeyPair GetRandomEccKeyPair(EccCurve eccCurve)
        {
            var keyPair = new Obvino.Common.Proto.CanonicalCrypto.EccKeyPair();

            keyPair.PrivateKey = GetRandomEccPrivateKey(eccCurve);
            keyPair.PublicKey = CalculateEccPublicKey(keyPair.PrivateKey);

            return keyPair;
        }

        public static Obvino.Common.Proto.CanonicalCrypto.EccKeyPair GetRandomEccKeyPair_Proper(EccCurve eccCurve)
        {
            SecureRandom secureRandom = new SecureRandom();
            X9ECParameters curveParams = SecNamedCurves.GetByName("secp256r1");
            ECDomainParameters domain = new ECDomainParameters(curveParams.Curve, curveParams.G, curveParams.N, curveParams.H, curveParams.GetSeed());
            var generator = new ECKeyPairGenerator();
            generator.Init(new ECKeyGenerationParameters(domain, secureRandom));
            var keyPair = generator.GenerateKeyPair();
            var privParams = (ECPrivateKeyParameters)keyPair.Private;
            ECPublicKeyParameters pubParams = (ECPublicKeyParameters)keyPair.Public;

            var result = new Obvino.Common.Proto.CanonicalCrypto.EccKeyPair()
            {
                PrivateKey = null,
                PublicKey = null
            };

            return result;
        }

        /// <summary>
        /// The private key is decoded to its curve and scalar, and the data is hashed with
        /// GetHash's default algorithm. ECDSA is then run over the byte form of that CryptoHash
        /// object, not over the data. The hash travels inside the returned HashSig, so
        /// VerifyHashSig can recheck it against the data before checking the signature.
        /// </summary>
        public static Proto.Crypto.HashSig Sign(byte[] data, CryptoKey privKey)
        {
            Obvino.Common.Proto.CanonicalCrypto.EccPrivateKey ccPrivKey = Obvino.Common.Proto.CanonicalCrypto.EccPrivateKey.Create(privKey);
            X9ECParameters curveParams = GetEccCurve(ccPrivKey.EccCurve);
            ECDomainParameters domain = new ECDomainParameters(curveParams.Curve, curveParams.G, curveParams.N, curveParams.H);

            // The scalar is read unsigned, which undoes the possible leading zero byte left by the
            // signed encoding.
            ECPrivateKeyParameters privKeyParams = new ECPrivateKeyParameters(new BigInteger(1, ccPrivKey.D.ToByteArray()), domain);

            var signer = new ECDsaSigner();
            signer.Init(true, privKeyParams);

            // The hash object records its algorithm. A verifier recomputes with whatever algorithm
            // the signature carries, not with today's default.
            var cryptoHash = CryptoUtils.GetHash(data);

            // These are the exact bytes VerifyHashSig passes to the verifier as
            // sig.CryptoHashBytes. Both sides must agree on this byte form.
            byte[] outputHash = cryptoHash.ToByteArray();
            // GenerateSignature returns (r, s) as signature[0] and signature[1].
            BigInteger[] signature = signer.GenerateSignature(outputHash);

            // r and s are stored in signed form and read back unsigned in VerifyHashSig.
            var sig = new Obvino.Common.Proto.CanonicalCrypto.SigEcDsa
            {
                R = ByteString.CopyFrom(signature[0].ToByteArray()),
                S = ByteString.CopyFrom(signature[1].ToByteArray())
            };

            // SigBytes holds the serialized SigEcDsa, and SigType tells the verifier how to parse
            // it. VerifyHashSig throws for any type other than SigEcDsa.
            var cryptoSig = new Proto.Crypto.CryptoSig
            {
                SigType = SigType.SigEcDsa,
                SigBytes = sig.GetByteString()
            };

            // The HashSig pairs the hash with the signature but carries no certificate.
            // CertifiedSig adds the certificate in SignCertified.
            return HashSig.CreateWith(cryptoHash, cryptoSig);
        }

        /// <summary>
        /// The key id is the SHA3-256 hash of the whole serialized CryptoKey, rendered with
        /// GetBase64Safe.
        /// </summary>
        public static string GetPubKeyHashId(CryptoKey pubKey)
        {
            // Any KeyType other than Public throws, so an id is never computed from a private key.
            if (pubKey.KeyType != KeyType.Public)
            {
                throw new InvalidParameterException($"only Public Keys are supported by {nameof(GetPubKeyHashId)}(). Received {nameof(pubKey)}.{nameof(pubKey.KeyType)} = '{pubKey.KeyType}' while expecting '{nameof(KeyType)}.{nameof(KeyType.Public)}'");
            }

            // The hash covers the entire serialized CryptoKey, not just the curve point. Two
            // CryptoKeys with the same point but different field values get different ids.
            var pubBytes = pubKey.ToByteArray();

            // Test_GetPubKeyHashId checks that converting a key to canonical form and back keeps
            // this id unchanged.
            return GetHash(pubBytes, HashAlgo.Sha3).GetBase64Safe();
        }

        public static Obvino.Common.Proto.Crypto.CryptoHash GetHash(ByteString data)
        {
            return GetHash(data.ToByteArray());
        }

        public static Obvino.Common.Proto.Crypto.CryptoHash GetHash(ByteString data, HashAlgo hashAlgo)
        {
            return GetHash(data.ToByteArray(), hashAlgo);
        }

        /// <summary>
        /// HashAlgo.Sha512 is the default for GetHash, and so for Sign and for the key behind every
        /// HashSig this class produces.
        /// </summary>
        public static Obvino.Common.Proto.Crypto.CryptoHash GetHash(byte[] data)
        {
            return GetHash(data, HashAlgo.Sha512);
        }

        /// <summary>
        /// A fresh digest instance per call, so hashing state is never shared between calls.
        /// </summary>
        public static Obvino.Common.Proto.Crypto.CryptoHash GetHash(byte[] data, HashAlgo hashAlgo)
        {
            IDigest digest = GetDigestImplementation(hashAlgo);
            byte[] bytes = GetHashBytes(data, digest);

            return CryptoHash.CreateHash(bytes, hashAlgo);
        }

        /// <summary>
        /// HashAlgo.Sha3 maps to SHA3-256 and HashAlgo.Sha256 to SHA-256. Values with no case throw
        /// ArgumentException. Hash ids, HMACs and password hashes all depend on this mapping
        /// staying fixed.
        /// </summary>
        static public IDigest GetDigestImplementation(HashAlgo hashAlgo)
        {
            switch (hashAlgo)
            {
                case HashAlgo.Sha3:
                    return new Sha3Digest(256);
                case HashAlgo.Sha256:
                    return new Sha256Digest();
                case HashAlgo.Sha512:
                    return new Sha3Digest(512);
            }

            throw new ArgumentException($"Unsupported hash algorithm '{hashAlgo}'");
        }

        /// <summary>
        /// Feeds the whole array in one update, then DoFinal writes exactly GetDigestSize() bytes:
        /// 32 for SHA3-256.
        /// </summary>
        static public byte[] GetHashBytes(byte[] data, IDigest initializedDigest)
        {
            // An empty array is allowed and gives the digest of empty input.
            initializedDigest.BlockUpdate(data, 0, data.Length);

            // The output size comes from the digest itself, so callers never size the buffer by
            // algorithm.
            byte[] result = new byte[initializedDigest.GetDigestSize()];
            initializedDigest.DoFinal(result, 0);

            return result;
        }

        public static Proto.Crypto.HashSig Sign(Google.Protobuf.ByteString data, CryptoKey privKey)
        {
            return Sign(data.ToByteArray(), privKey);
        }

        /// <summary>
        /// The same id scheme as GetPubKeyHashId, but over bytes the caller supplies and with no
        /// key-type check.
        /// </summary>
        public static string GetTunnelHashId(byte[] tunnelPubKeyBytes)
        {
            return GetHash(tunnelPubKeyBytes, HashAlgo.Sha3).GetBase64Safe();
        }

        public static Obvino.Common.Proto.Crypto.CryptoHmac GetHmac(Google.Protobuf.ByteString data, byte[] key)
        {
            return GetHmac(data.ToByteArray(), key);
        }

        public static Obvino.Common.Proto.Crypto.CryptoHmac GetHmac(Google.Protobuf.ByteString data, byte[] key, HashAlgo hashAlgo)
        {
            return GetHmac(data.ToByteArray(), key, hashAlgo);
        }

        /// <summary>
        /// The default HMAC is built on HashAlgo.Sha3, that is SHA3-256, giving a 32-byte tag.
        /// </summary>
        public static Obvino.Common.Proto.Crypto.CryptoHmac GetHmac(byte[] data, byte[] key)
        {
            return GetHmac(data, key, HashAlgo.Sha3);
        }

        /// <summary>
        /// HMac wraps a fresh digest, so the tag is as long as the digest output. The algorithm is
        /// recorded in the CryptoHmac, which lets IsValidHmac recompute with the same one.
        /// </summary>
        public static Obvino.Common.Proto.Crypto.CryptoHmac GetHmac(byte[] data, byte[] key, HashAlgo hashAlgo)
        {
            IDigest digest = GetDigestImplementation(hashAlgo);

            // Any key length is accepted; HMac handles keys longer or shorter than the digest
            // block internally.
            var hmac = new HMac(digest);
            hmac.Init(new KeyParameter(key));

            // The buffer is sized from the MAC itself, so switching algorithms needs no change
            // here.
            byte[] raw = new byte[hmac.GetMacSize()];

            hmac.BlockUpdate(data, 0, data.Length);
            hmac.DoFinal(raw, 0);

            return Obvino.Common.Proto.Crypto.CryptoHmac.CreateHmac(raw, hashAlgo);
        }

        /// <summary>
        /// Helper method that combines data AND cryptoHmac.
        /// 
        /// It returns the original data back with HMAC added as of proto3
        /// </summary>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <param name="hashAlgo"></param>
        /// <returns></returns>
        public static Obvino.Common.Proto.Crypto.HmacBytes GetHmacBytes(byte[] data, byte[] key, HashAlgo hashAlgo = HashAlgo.Sha3)
        {
            return new Obvino.Common.Proto.Crypto.HmacBytes()
            {
                Hmac = GetHmac(data, key, hashAlgo),
                Bytes = ByteString.CopyFrom(data)
            };
        }

        public static Obvino.Common.Proto.Crypto.HmacBytes GetHmacBytes(ByteString data, byte[] key, HashAlgo hashAlgo = HashAlgo.Sha3)
        {
            return new Obvino.Common.Proto.Crypto.HmacBytes()
            {
                Hmac = GetHmac(data, key, hashAlgo),
                Bytes = data
            };
        }

        /// <summary>
        /// The tag covers GetByteArray() while Bytes stores GetByteString(). IsValidHmac on the
        /// result succeeds only if both give the same bytes.
        /// </summary>
        public static Obvino.Common.Proto.Crypto.HmacBytes GetHmacBytes(ProtoBase data, byte[] key, HashAlgo hashAlgo = HashAlgo.Sha3)
        {
            return new Obvino.Common.Proto.Crypto.HmacBytes()
            {
                Hmac = GetHmac(data.GetByteArray(), key, hashAlgo),
                Bytes = data.GetByteString()
            };
        }

        public static bool IsValidHmac(byte[] data, byte[] key, Obvino.Common.Proto.Crypto.CryptoHmac hmac)
        {
            // The tag is recomputed with the algorithm the hmac names, and the bytes are compared
            // in constant time.
            return System.Security.Cryptography.CryptographicOperations.FixedTimeEquals(GetHmac(data, key, hmac.HashAlgo).HmacBytes.Span, hmac.HmacBytes.Span);
        }

        /// <summary>
        /// Unpacks the pair and checks the stored tag against the stored bytes with the caller's
        /// key.
        /// </summary>
        public static bool IsValidHmac(Obvino.Common.Proto.Crypto.HmacBytes hmacBytes, byte[] key)
        {
            return IsValidHmac(hmacBytes.Bytes.ToByteArray(), key, hmacBytes.Hmac);
        }

        /// <summary>
        /// Reads both coordinates as unsigned big-endian, matching how CalculateEccPublicKey stored
        /// them, and builds the point on the given curve.
        /// </summary>
        public static ECPoint GetPubKeyPoint(Obvino.Common.Proto.CanonicalCrypto.EccPublicKey pubKey, ECCurve curve)
        {
            // Signed stored bytes with a leading zero byte read back as the same value, because
            // the sign flag 1 forces a non-negative number.
            return curve.CreatePoint(new BigInteger(1, pubKey.XQ.ToByteArray()), new BigInteger(1, pubKey.YQ.ToByteArray()));
        }

        /// <summary>
        /// True needs two things: a valid signature over csb.Bytes, and a signing certificate chain
        /// that CertContext marks valid. A null context counts as invalid.
        /// </summary>
        public static bool VerifyCertSignedBytes(CertSignedBytes csb, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            if (VerifyCertifiedSig(csb.Bytes.ToByteArray(), csb.Sig, out certContext))
            {
                // VerifyCertifiedSig returning true is not enough on its own. The context's
                // IsValid must also be true.
                return certContext?.IsValid ?? false;
            }

            return false;
        }

        /// <summary>
        /// The same check, plus the signing certificate's KeyRolePath must equal keyRolePath
        /// whenever keyRolePath is not null.
        /// </summary>
        public static bool VerifyCertSignedBytes(CertSignedBytes csb, string keyRolePath, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            if (VerifyCertifiedSig(csb.Bytes.ToByteArray(), csb.Sig, keyRolePath, out certContext))
            {
                return certContext?.IsValid ?? false;
            }

            return false;
        }

        /// <summary>
        /// Joins a bare SignedBytes signature to a certificate supplied separately, then runs the
        /// normal certified-signature check. The certificate's public key must be the one that made
        /// the signature.
        /// </summary>
        public static bool VerifySignedBytesWithCertificate(SignedBytes sb, Obvino.Common.Proto.Crypto.Certificate certificate, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            // The certificate is attached only for this check. Nothing is written back to sb.
            CertifiedSig certifiedSig = CertifiedSig.Create(sb.Sig, certificate);

            if (VerifyCertifiedSig(sb.Bytes.ToByteArray(), certifiedSig, out certContext))
            {
                return certContext?.IsValid ?? false;
            }

            return false;
        }

        /// <summary>
        /// A null keyRolePath skips the role comparison and keeps only the chain check.
        /// </summary>
        public static bool VerifyCertifiedSig(byte[] data, CertifiedSig sig, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertifiedSig(data, sig, null, out certContext);
        }

        /// <summary>
        /// Order matters. The signature is first checked against the key inside SigCertificate, and
        /// only then is that certificate validated. A bad signature returns a fresh invalid context
        /// without validating the certificate at all.
        /// </summary>
        public static bool VerifyCertifiedSig(byte[] data, CertifiedSig sig, string keyRolePath, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            // The key comes from the attached certificate, so the certificate validation that
            // follows is what ties this signature to a trusted chain.
            if (VerifyHashSig(data, sig.HashSig, sig.SigCertificate.PublicKey))
            {
                return VerifyCertificate(sig.SigCertificate, keyRolePath, out certContext);
            }
            else
            {
                // A new context is created here because the out parameter must be assigned on
                // every path.
                certContext = new Obvino.Common.Crypto.Certificate.CertContext();
                certContext.ErrorMessage = "Invalid signature in CertifiedSig";
                certContext.IsValid = false;
                return false;
            }
        }

        /// <summary>
        /// The pair-match check runs before chain validation. A mismatched pair reports that error,
        /// and the certificate is never validated.
        /// </summary>
        public static bool VerifyCertifiedKeyPair(CertifiedKeyPair ckp, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            certContext = new Obvino.Common.Crypto.Certificate.CertContext();

            // The keys are compared as whole CryptoKey values, not only their curve points.
            if (!ckp.KeyPair.PublicKey.Equals(ckp.Certificate.PublicKey))
            {
                certContext.IsValid = false;
                certContext.ErrorMessage = $"Certificate is not matching the KeyPair - Public Keys in KeyPair and its Certificate are not the same";
                return false;
            }

            // Every verification method in this class passes the same CertCache.Instance to
            // Validate.
            certContext.Validate(ckp.Certificate, Obvino.Common.Crypto.Certificate.CertCache.Instance);
            return certContext.IsValid;
        }

        public static bool VerifyCertificate(Obvino.Common.Proto.Crypto.Certificate cert, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            certContext = new Obvino.Common.Crypto.Certificate.CertContext();
            certContext.Validate(cert, Obvino.Common.Crypto.Certificate.CertCache.Instance);
            return certContext.IsValid;
        }

        public static bool VerifyCertificate(Obvino.Common.Proto.Crypto.Certificate cert, string keyRolePath, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            // Chain validation runs first, and the role comparison below applies only when it
            // passed.
            var res = VerifyCertificate(cert, out certContext);
            // The role path is compared as a whole string. Example:
            // "/ca.root./ca.reputation./rt.sign." does not match a certificate whose path has one
            // more segment at the end.
            if (res && keyRolePath != null && certContext.KeyRolePath != keyRolePath)
            {
                res = false;
                certContext.IsValid = false;
                certContext.ErrorMessage = $"Invalid KeyRolePath - got '{certContext.KeyRolePath}' while expecting '{keyRolePath}'";
            }

            return res;
        }

        /// <summary>
        /// Checks run in this order, each skipped when its expected value is null: chain validity,
        /// role path, user, username/domain consistency, subject domain, then app. The first
        /// failure sets IsValid to false and records its message.
        /// </summary>
        public static bool VerifyCertificate(Obvino.Common.Proto.Crypto.Certificate cert, string keyRolePath, string fullUsername, string domain, string app, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            if (!VerifyCertificate(cert, out certContext))
            {
                return false;
            }

            // Unlike the shorter overload, a failure here sets IsValid on a context that Validate
            // had already marked valid.
            if (keyRolePath != null && certContext.KeyRolePath != keyRolePath)
            {
                certContext.IsValid = false;
                certContext.ErrorMessage = $"Invalid KeyRolePath - got '{certContext.KeyRolePath}' while expecting '{keyRolePath}'";
                return false;
            }

            // The certificate's user must equal the full "user@domain" string exactly, case
            // included.
            if (fullUsername != null && certContext.Subjects.User != fullUsername)
            {
                certContext.IsValid = false;
                certContext.ErrorMessage = $"Invalid user - got '{certContext.Subjects.User}' while expecting '{fullUsername}'";
                return false;
            }

            string expectedDomain = domain;
            if (fullUsername != null)
            {
                // A name that cannot be split as user@domain fails here, even though it already
                // matched the certificate's user above.
                if (SharedUtils.ParseFullUserName(fullUsername, out string usr, out string usrDomain) == false)
                {
                    certContext.IsValid = false;
                    certContext.ErrorMessage = $"Cannot parse username '{fullUsername}' - must be in 'user@domain' format";
                    return false;
                }
                // When both a username and a domain are given, they must agree.
                if (domain != null && usrDomain != domain)
                {
                    certContext.IsValid = false;
                    certContext.ErrorMessage = $"Domain '{domain}' must be the same as domain in username '{fullUsername}'";
                    return false;
                }
                // From here on, the username's domain is the one enforced.
                expectedDomain = usrDomain;
            }

            // Compared exactly as given. No case folding is applied to the subject's domain.
            if (expectedDomain != null && certContext.Subjects.Domain != expectedDomain)
            {
                certContext.IsValid = false;
                certContext.ErrorMessage = $"Invalid domain - got '{certContext.Subjects.Domain}' while expecting '{expectedDomain}'";
                return false;
            }

            // App is compared only when the caller names one. The server and account checks below
            // pass null.
            if (app != null && certContext.Subjects.App != app)
            {
                certContext.IsValid = false;
                certContext.ErrorMessage = $"Invalid App - got '{certContext.Subjects.App}' while expecting '{app}'";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike the one-argument overload, the certificate's claims are validated first and the
        /// key-pair match second. A pair failing both reports the certificate error.
        /// </summary>
        public static bool VerifyCertifiedKeyPair(CertifiedKeyPair ckp, string keyRolePath, string fullUsername, string domain, string app, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            if (!VerifyCertificate(ckp.Certificate, keyRolePath, fullUsername, domain, app, out certContext))
            {
                return false;
            }

            // Compares the pair's public key with the certificate's key as whole CryptoKey values.
            if (!ckp.KeyPair.PublicKey.Equals(ckp.Certificate.PublicKey))
            {
                certContext.IsValid = false;
                certContext.ErrorMessage = $"Invalid CertifiedKeyPair - Public Keys in KeyPair and its Certificate are not the same";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each IsValid wrapper below pins a fixed role path starting at "/ca.root.". A certificate
        /// passes only if its path matches that string exactly.
        /// </summary>
        public static bool IsValidReputationTokenSigner(Obvino.Common.Proto.Crypto.Certificate cert, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertificate(cert, "/ca.root./ca.reputation./rt.sign.", out certContext);
        }

        /// <summary>
        /// Server-side read roles pass a domain but no user or app, so only the subject domain is
        /// compared besides the path.
        /// </summary>
        public static bool IsValidEnclaveRead(Obvino.Common.Proto.Crypto.Certificate cert, string domain, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertificate(cert, "/ca.root./ca.public./ca.domain./ca.domain_config./server.enclave_read.", null, domain, null, out certContext);
        }

        public static bool IsValidEmailerRead(Obvino.Common.Proto.Crypto.Certificate cert, string domain, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertificate(cert, "/ca.root./ca.public./ca.domain./ca.domain_config./server.emailer_read.", null, domain, null, out certContext);
        }

        /// <summary>
        /// Account certificates pass only the username. VerifyCertificate takes the expected domain
        /// from it.
        /// </summary>
        public static bool IsValidAccountCertificate(Obvino.Common.Proto.Crypto.Certificate cert, string fullUsername, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertificate(cert, "/ca.root./ca.public./ca.domain./ca.domain_accounts./ca.user.", fullUsername, null, null, out certContext);
        }

        public static bool IsValidMobileTunnelReceiver(Obvino.Common.Proto.Crypto.Certificate cert, string fullUsername, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertificate(cert, "/ca.root./ca.public./ca.domain./ca.domain_accounts./ca.user./mobile_app.tunnel_receiver.", fullUsername, null, null, out certContext);
        }

        public static bool IsValidMobileApiAccess(Obvino.Common.Proto.Crypto.Certificate cert, string fullUsername, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertificate(cert, "/ca.root./ca.public./ca.domain./ca.domain_accounts./ca.user./mobile_app.api_access.", fullUsername, null, null, out certContext);
        }

        /// <summary>
        /// Mobile and client roles also pin the app whenever app is not null.
        /// </summary>
        public static bool IsValidMobileAsymKeyWrap(Obvino.Common.Proto.Crypto.Certificate cert, string fullUsername, string app, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertificate(cert, "/ca.root./ca.public./ca.domain./ca.domain_accounts./ca.user./mobile_app.asym_key_wrap.", fullUsername, null, app, out certContext);
        }

        /// <summary>
        /// Client roles share the "/ca.user./client_app." prefix and differ only in the last
        /// segment.
        /// </summary>
        public static bool IsValidClientApiAccess(Obvino.Common.Proto.Crypto.Certificate cert, string fullUsername, string app, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertificate(cert, "/ca.root./ca.public./ca.domain./ca.domain_accounts./ca.user./client_app.api_access.", fullUsername, null, app, out certContext);
        }

        public static bool IsValidClientDataSign(Obvino.Common.Proto.Crypto.Certificate cert, string fullUsername, string app, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertificate(cert, "/ca.root./ca.public./ca.domain./ca.domain_accounts./ca.user./client_app.data_sign.", fullUsername, null, app, out certContext);
        }

        public static bool IsValidClientMessageRead(Obvino.Common.Proto.Crypto.Certificate cert, string fullUsername, string app, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertificate(cert, "/ca.root./ca.public./ca.domain./ca.domain_accounts./ca.user./client_app.message_read.", fullUsername, null, app, out certContext);
        }

        public static bool IsValidClientMessageSign(Obvino.Common.Proto.Crypto.Certificate cert, string fullUsername, string app, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertificate(cert, "/ca.root./ca.public./ca.domain./ca.domain_accounts./ca.user./client_app.message_sign.", fullUsername, null, app, out certContext);
        }

        /// <summary>
        /// The CertifiedKeyPair overloads use the same paths as the certificate overloads. In
        /// addition, the pair's public key must equal the certificate's.
        /// </summary>
        public static bool IsValidReputationTokenSigner(CertifiedKeyPair ckp, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertifiedKeyPair(ckp, "/ca.root./ca.reputation./rt.sign.", null, null, null, out certContext);
        }

        /// <summary>
        /// Domain-accounts pairs are checked by domain alone. This path has no certificate-only
        /// overload.
        /// </summary>
        public static bool IsValidDomainAccounts(CertifiedKeyPair ckp, string domain, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertifiedKeyPair(ckp, "/ca.root./ca.public./ca.domain./ca.domain_accounts.", null, domain, null, out certContext);
        }

        public static bool IsValidEnclaveRead(CertifiedKeyPair ckp, string domain, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertifiedKeyPair(ckp, "/ca.root./ca.public./ca.domain./ca.domain_config./server.enclave_read.", null, domain, null, out certContext);
        }

        public static bool IsValidEmailerRead(CertifiedKeyPair ckp, string domain, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertifiedKeyPair(ckp, "/ca.root./ca.public./ca.domain./ca.domain_config./server.emailer_read.", null, domain, null, out certContext);
        }

        public static bool IsValidAccountCertificate(CertifiedKeyPair ckp, string fullUsername, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertifiedKeyPair(ckp, "/ca.root./ca.public./ca.domain./ca.domain_accounts./ca.user.", fullUsername, null, null, out certContext);
        }

        public static bool IsValidMobileTunnelReceiver(CertifiedKeyPair ckp, string fullUsername, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertifiedKeyPair(ckp, "/ca.root./ca.public./ca.domain./ca.domain_accounts./ca.user./mobile_app.tunnel_receiver.", fullUsername, null, null, out certContext);
        }

        public static bool IsValidMobileApiAccess(CertifiedKeyPair ckp, string fullUsername, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertifiedKeyPair(ckp, "/ca.root./ca.public./ca.domain./ca.domain_accounts./ca.user./mobile_app.api_access.", fullUsername, null, null, out certContext);
        }

        public static bool IsValidMobileAsymKeyWrap(CertifiedKeyPair ckp, string fullUsername, string app, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertifiedKeyPair(ckp, "/ca.root./ca.public./ca.domain./ca.domain_accounts./ca.user./mobile_app.asym_key_wrap.", fullUsername, null, app, out certContext);
        }

        public static bool IsValidClientApiAccess(CertifiedKeyPair ckp, string fullUsername, string app, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertifiedKeyPair(ckp, "/ca.root./ca.public./ca.domain./ca.domain_accounts./ca.user./client_app.api_access.", fullUsername, null, app, out certContext);
        }

        public static bool IsValidClientDataSign(CertifiedKeyPair ckp, string fullUsername, string app, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertifiedKeyPair(ckp, "/ca.root./ca.public./ca.domain./ca.domain_accounts./ca.user./client_app.data_sign.", fullUsername, null, app, out certContext);
        }

        public static bool IsValidClientMessageRead(CertifiedKeyPair ckp, string fullUsername, string app, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertifiedKeyPair(ckp, "/ca.root./ca.public./ca.domain./ca.domain_accounts./ca.user./client_app.message_read.", fullUsername, null, app, out certContext);
        }

        public static bool IsValidClientMessageSign(CertifiedKeyPair ckp, string fullUsername, string app, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            return VerifyCertifiedKeyPair(ckp, "/ca.root./ca.public./ca.domain./ca.domain_accounts./ca.user./client_app.message_sign.", fullUsername, null, app, out certContext);
        }

        /// <summary>
        /// Uses the key from the attached signing certificate, so this shows only that the
        /// signature matches that key. Whether that certificate is trusted is decided elsewhere. A
        /// missing CertifyingSig returns false.
        /// </summary>
        public static bool VerifyCertificateHashSig(Obvino.Common.Proto.Crypto.Certificate cert)
        {
            // A null CertifyingSig returns false instead of throwing.
            if (cert.CertifyingSig == null) return false;
            return VerifyHashSig(cert.CertificateData, cert.CertifyingSig.HashSig, cert.CertifyingSig.SigCertificate.PublicKey);
        }

        /// <summary>
        /// The same signature check, but with a key the caller supplies. IsRootOfTrust passes the
        /// certificate's own key to test self-signing.
        /// </summary>
        public static bool VerifyCertificateHashSigWithTrustedPubKey(Obvino.Common.Proto.Crypto.Certificate cert, Proto.Crypto.CryptoKey trustedPubKey)
        {
            if (cert.CertifyingSig == null) return false;
            return VerifyHashSig(cert.CertificateData, cert.CertifyingSig.HashSig, trustedPubKey);
        }

        public static bool VerifyHashSig(Google.Protobuf.ByteString data, Proto.Crypto.HashSig sig, CryptoKey pubKey)
        {
            return VerifyHashSig(data.ToByteArray(), sig, pubKey);
        }

        /// <summary>
        /// Decodes the public key and its curve and rebuilds the point. It then checks SigType,
        /// parses r and s, recomputes the data's hash with the algorithm the signature records and
        /// compares it, and finally runs ECDSA over the stored hash bytes. A hash mismatch returns
        /// false before any signature math. An unsupported SigType throws instead of returning
        /// false.
        /// </summary>
        public static bool VerifyHashSig(byte[] data, Proto.Crypto.HashSig sig, CryptoKey pubKey)
        {
            Obvino.Common.Proto.CanonicalCrypto.EccPublicKey ccPubKey = Obvino.Common.Proto.CanonicalCrypto.EccPublicKey.Create(pubKey);
            X9ECParameters curveParams = GetEccCurve(ccPubKey.EccCurve);
            ECDomainParameters domain = new ECDomainParameters(curveParams.Curve, curveParams.G, curveParams.N, curveParams.H);

            ECPublicKeyParameters pubKeyParams = new ECPublicKeyParameters(GetPubKeyPoint(ccPubKey, curveParams.Curve), domain);

            var signer = new ECDsaSigner();
            signer.Init(false, pubKeyParams);

            // The signer is already set up by this point, but the type check still comes before
            // any parsing of SigBytes.
            if (sig.Sig.SigType != SigType.SigEcDsa)
            {
                throw new ApplicationException($"Attempt to verify unsupported SigType = '{sig.Sig.SigType}'");
            }

            // SigBytes are parsed as the SigEcDsa that Sign serialized.
            Obvino.Common.Proto.CanonicalCrypto.SigEcDsa ecDsaSig = Obvino.Common.Proto.CanonicalCrypto.SigEcDsa.Create(sig.Sig.SigBytes.ToByteArray());

            // The stored hash names its own algorithm. Signatures made under an older default hash
            // still verify after the default changes.
            var cryptoHashRecalculated = Obvino.Common.Proto.Crypto.CryptoHash.Create(sig.CryptoHashBytes);

            // Without this step, the signature would prove only that the hash was signed, not that
            // the hash belongs to these data bytes.
            if (!VerifyHash(data, cryptoHashRecalculated))
            {
                return false;
            }

            // The verifier gets the same serialized hash bytes Sign fed to the signer. r and s are
            // read unsigned to undo their signed encoding.
            return signer.VerifySignature(sig.CryptoHashBytes.ToByteArray(), new BigInteger(1, ecDsaSig.R.ToByteArray()), new BigInteger(1, ecDsaSig.S.ToByteArray()));
        }

        /// <summary>
        /// Recomputes with the algorithm named in oldHash and compares through IsEqualHash.
        /// </summary>
        public static bool VerifyHash(byte[] data, Obvino.Common.Proto.Crypto.CryptoHash oldHash)
        {
            var newHash = GetHash(data, oldHash.HashAlgo);

            return newHash.IsEqualHash(oldHash);
        }

        public static bool VerifyHash(Google.Protobuf.ByteString data, Obvino.Common.Proto.Crypto.CryptoHash oldHash)
        {
            var newHash = GetHash(data, oldHash.HashAlgo);

            return newHash.IsEqualHash(oldHash);
        }

        /// <summary>
        /// The key passed in is a public key parameter object, and it is used to verify.
        /// </summary>
        public static bool VerifyEcDsa(string text, Org.BouncyCastle.Math.BigInteger[] sig, ECPublicKeyParameters pubKey)
        {
            var msg = System.Text.Encoding.UTF8.GetBytes(text);

            // sig[0] is r and sig[1] is s, the order ECDsaSigner.GenerateSignature returns them
            // in.
            var verifier = new Org.BouncyCastle.Crypto.Signers.ECDsaSigner();
            verifier.Init(false, pubKey);
            // The signature is verified over the SHA-256 hash of the UTF-8 bytes, so all of the text counts.
            return verifier.VerifySignature(DigestUtilities.CalculateDigest("SHA-256", msg), sig[0], sig[1]);
        }
        #endregion

        #region Sign and Verify Moved from CertContext

        /// <summary>
        /// Runs Explain instead of Validate and passes no cache. The result is whatever IsValid
        /// holds afterwards.
        /// </summary>
        public static bool ExplainCertificate(Obvino.Common.Proto.Crypto.Certificate cert, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            certContext = new Obvino.Common.Crypto.Certificate.CertContext();
            certContext.Explain(cert);

            return certContext.IsValid;
        }

        /// <summary>
        /// Bytes holds a copy of data. The HashSig carries hash and signature but no certificate,
        /// so verifying needs the signer's public key from elsewhere, as
        /// VerifySignedBytesWithCertificate supplies.
        /// </summary>
        public static SignedBytes SignBytes(byte[] data, CryptoKey privKey)
        {
            return new SignedBytes()
            {
                Sig = CryptoUtils.Sign(data, privKey),
                Bytes = ByteString.CopyFrom(data)
            };
        }

        /// <summary>
        /// The ByteString is stored as given, and the signature covers its array form.
        /// </summary>
        public static SignedBytes SignBytes(Google.Protobuf.ByteString data, CryptoKey privKey)
        {
            return new SignedBytes()
            {
                Sig = CryptoUtils.Sign(data.ToByteArray(), privKey),
                Bytes = data
            };
        }

        public static CertifiedSig SignCertified(Google.Protobuf.ByteString data, CryptoKey privKey, Obvino.Common.Proto.Crypto.Certificate certificate)
        {
            return SignCertified(data.ToByteArray(), privKey, certificate);
        }

        /// <summary>
        /// The certificate is attached as given. GetSelfSignedKeyPair passes null here.
        /// </summary>
        public static CertifiedSig SignCertified(byte[] data, CryptoKey privKey, Obvino.Common.Proto.Crypto.Certificate certificate)
        {
            return new CertifiedSig()
            {
                HashSig = CryptoUtils.Sign(data, privKey),
                SigCertificate = certificate
            };
        }

        public static CertifiedSig SignCertified(byte[] data, CertifiedKeyPair certifiedKeyPair)
        {
            return SignCertified(data, certifiedKeyPair.KeyPair.PrivateKey, certifiedKeyPair.Certificate);
        }

        public static CertifiedSig SignCertified(Google.Protobuf.ByteString data, CertifiedKeyPair certifiedKeyPair)
        {
            return SignCertified(data, certifiedKeyPair.KeyPair.PrivateKey, certifiedKeyPair.Certificate);
        }

        /// <summary>
        /// Overwrites csb.Sig in place. Bytes must already be set, because the signature covers
        /// them.
        /// </summary>
        public static void SignCertified(CertSignedBytes csb, CertifiedKeyPair certifiedKeyPair)
        {
            // Any earlier signature on csb is replaced, not added to.
            csb.Sig = SignCertified(csb.Bytes, certifiedKeyPair.KeyPair.PrivateKey, certifiedKeyPair.Certificate);
        }

        /// <summary>
        /// Serializes obj once and signs those exact bytes. A verifier checks the stored bytes
        /// rather than a fresh serialization.
        /// </summary>
        public static CertSignedBytes SignCertified(ProtoBase obj, CertifiedKeyPair certifiedKeyPair)
        {
            CertSignedBytes csb = new CertSignedBytes()
            {
                Bytes = obj.GetByteString()
            };
            // The signature covers csb.Bytes, the same ByteString stored in the result.
            csb.Sig = SignCertified(csb.Bytes, certifiedKeyPair.KeyPair.PrivateKey, certifiedKeyPair.Certificate);

            return csb;
        }

        #endregion

        #region SignObvinoConfiguration and VerifyObvinoConfiguration

        /// <summary>
        /// Serializes the configuration to JSON with System.Text.Json defaults, wraps it in a
        /// StringObject, certified-signs it and returns the Base64 form of the CertSignedBytes.
        /// </summary>
        public static string SignObvinoConfiguration(ObvinoConfiguration obvinoConfig, CertifiedKeyPair certifiedKeyPair)
        {   
            // VerifyObvinoConfiguration deserializes the same JSON with the same default options.
            string jsonStr = System.Text.Json.JsonSerializer.Serialize(obvinoConfig);
            // The Base64 string is what VerifyObvinoConfiguration takes back through
            // CertSignedBytes.Create.
            return SignCertified(StringObject.CreateWithString(jsonStr), certifiedKeyPair).GetBase64String();
        }

        /// <summary>
        /// The reverse of SignObvinoConfiguration. It returns the configuration only if the
        /// certificate chain and signature are valid, the leaf role is "ca.domain_config." and the
        /// domains match. Otherwise it returns null with errorMessage set.
        /// </summary>
        public static ObvinoConfiguration VerifyObvinoConfiguration(string obvinoConfigBase64, string domain, out string errorMessage)
        {
            // Parsing comes first, so malformed input fails inside CertSignedBytes.Create, before
            // any signature work.
            CertSignedBytes obvinoConfigCsb = CertSignedBytes.Create(obvinoConfigBase64);

            // When NetworkUtils.IsIpAddressV4 reports the domain as an IPv4 address, both domain
            // comparisons below are skipped. The signature and leaf-role checks still apply.
            bool raiseDomainValidation = !NetworkUtils.IsIpAddressV4(domain);

            if (!VerifyCertSignedBytes(obvinoConfigCsb, out Obvino.Common.Crypto.Certificate.CertContext certContext))
            {
                errorMessage = "Invalid ObvinoConfiguration - cannot verify signature b/c of the following Error: " + certContext?.ErrorMessage;
                return null;
            }

            // The signing certificate's subject domain must equal the requested domain.
            if (raiseDomainValidation && certContext.Subjects.Domain != domain)
            {
                errorMessage = $"Invalid ObvinoConfiguration - signing certificate has Domain = '{certContext.Subjects.Domain}' which is different from '{domain}'";
                return null;
            }

            // Only the last role segment is compared, not the full path.
            if (certContext.LeafKeyRole != "ca.domain_config.")
            {
                errorMessage = $"Invalid ObvinoConfiguration - signing certificate has LeafKeyRole = '{certContext.LeafKeyRole}' which is different from 'ca.domain_config.'";
                return null;
            }

            // The JSON is parsed only after every certificate check passes.
            ObvinoConfiguration obvinoConfig = System.Text.Json.JsonSerializer.Deserialize<ObvinoConfiguration>(StringObject.Create(obvinoConfigCsb.Bytes).Value);

            // The configuration's own Domain field is checked on top of the certificate's subject
            // domain, so both must match.
            if (raiseDomainValidation && obvinoConfig.Domain != domain)
            {
                errorMessage = $"Invalid ObvinoConfiguration - ObvinoConfiguration has Domain = '{obvinoConfig.Domain}' which is different from '{domain}'";
                return null;
            }

            errorMessage = null;
            return obvinoConfig;
        }

        #endregion

        #region Symmetric Encrypt and Decrypt 

        /// <summary>
        /// from https://security.stackexchange.com/a/183473
        /// 
        /// The main change is authenticated encryption (also called Authenticated Encryption with Additional Data or AEAD) 
        /// and an associated data (AD).
        /// 
        /// It was also decided to switch from AES CTR -> AES GCM for better security. 
        /// 
        /// Using AEAD means: 
        ///     to provide authenticity and integrity for the associated data (using a tag or MAC computed with the help of so-called 
        ///     authentication mask - similar to the keystream). 
        ///     
        ///     Warning: AEAD provides integrity also against modification of the 
        ///     associated data, so do not try to modify it!
        ///     
        ///     Authentication and integrity cover both the cipherText as well as the associated data (i.e., the encrypted data and 
        ///     the cleartext part, say, header). 
        ///     
        /// </summary>
        /// <param name="data"></param>
        /// <param name="symKey"></param>
        /// <param name="associatedData"></param>
        /// <returns></returns>
        public static Obvino.Common.Proto.Crypto.SymEncryptedBytes SymEncrypt(byte[] data, CryptoKey symKey, byte[] associatedData = null)
        {
            #region check key size - only 256 bit (32 bytes) supported

            // Only the key length is checked. Its KeyAlgo field is not read here.
            byte[] keyBytes = symKey.KeyBytes.ToByteArray();
            // A 16-byte key throws here rather than falling back to AES-128.
            if (keyBytes.Length != 32)
            {
                throw new ApplicationException($"Only support AES GCM 256 bit keys where key size is 32 bytes. Called with keySize={keyBytes.Length} bytes");
            }

            #endregion

            // The Aes256 tag routes SymDecrypt to DecryptWithAesGcm. Bytes holds the serialized
            // AesGcmBytes with nonce, tag length and ciphertext.
            return new SymEncryptedBytes()
            {
                EncryptionAlgo = EncryptionAlgo.Aes256,
                Bytes = ByteString.CopyFrom(EncryptWithAesGcm(data, symKey.KeyBytes.ToByteArray(), associatedData)),
            };
        }

        public static Obvino.Common.Proto.Crypto.SymEncryptedBytes SymEncrypt(Obvino.Proto.ProtoBase data, CryptoKey symKey, Obvino.Proto.ProtoBase associatedData = null)
        {
            // Associated data given as a ProtoBase is serialized with GetByteArray. The decrypting
            // side must pass exactly those bytes, or the GCM tag check fails.
            return SymEncrypt(data.GetByteArray(), symKey, associatedData == null ? null : associatedData.GetByteArray());
        }

        public static Obvino.Common.Proto.Crypto.SymEncryptedBytes SymEncrypt(Obvino.Proto.ProtoBase data, CryptoKey symKey, byte[] associatedData = null)
        {
            return SymEncrypt(data.GetByteArray(), symKey, associatedData);
        }

        public static Obvino.Common.Proto.Crypto.SymEncryptedBytes SymEncryptPaddedString(string data, CryptoKey symKey, Obvino.Proto.ProtoBase associatedData = null)
        {
            return SymEncryptPaddedString(data, symKey, associatedData == null ? null : associatedData.GetByteArray());
        }

        public static Obvino.Common.Proto.Crypto.SymEncryptedBytes SymEncryptPaddedString(string data, CryptoKey symKey, byte[] associatedData = null)
        {
            // Next's upper bound is exclusive, so 0 to 49 'p' characters are added. The ciphertext
            // length then reveals the text length only within that range.
            string padding = "".PadRight(CryptoUtils.GetRandomInteger(0, 50), 'p');

            // SymDecryptPaddedString reads the result back through PaddedData.AsString.
            return SymEncrypt(PaddedData.CreateWith(data, padding).GetByteArray(), symKey, associatedData);
        }

        /// <summary>
        /// Implementationos moved from
        ///     CertContext.SymEncryptTo()
        ///     CertContext.VerifyCertSignedBytes()
        /// </summary>
        /// <param name="data"></param>
        /// <param name="associatedData"></param>
        /// <param name="encryptionKey"></param>
        /// <param name="signingKey"></param>
        /// <returns></returns>
        public static CertSignedBytes SymEncryptThenSign(byte[] data, byte[] associatedData, CryptoKey encryptionKey, CertifiedKeyPair signingKey)
        {
            // Encrypt-then-sign: the signature covers the serialized SymEncryptedBytes, so
            // SymDecryptAndVerifySig checks authenticity before decrypting anything.
            var csb = new CertSignedBytes()
            {
                Bytes = CryptoUtils.SymEncrypt(data, encryptionKey, associatedData).ToByteString(),
            };

            // Signs csb in place. It adds the signing pair's certificate so the receiver can
            // validate the chain.
            CryptoUtils.SignCertified(csb, signingKey);

            return csb;
        }

        public static bool SymDecryptAndVerifySig(CertSignedBytes csb, byte[] associatedData, CryptoKey encryptionKey, out byte[] data, out string errorMessage)
        {
            // The signature and chain are checked before decryption. A wrong key or wrong
            // associated data then throws from SymDecrypt instead of returning false.
            if (VerifyCertSignedBytes(csb, out CertContext certContext))
            {
                // The signed bytes are the serialized SymEncryptedBytes that SymEncryptThenSign
                // stored.
                data = SymDecrypt(Obvino.Common.Proto.Crypto.SymEncryptedBytes.Create(csb.Bytes), encryptionKey, associatedData);
                errorMessage = null;
                return true;
            }

            data = null;
            errorMessage = "Invalid signature while validating CertSignedBytes! The error is '" + certContext.ErrorMessage + "'";
            return false;
        }

        public static byte[] SymDecrypt(Obvino.Common.Proto.Crypto.SymEncryptedBytes data, CryptoKey symKey, byte[] associatedData)
        {
            // The decoder is chosen by the algorithm tag stored with the data, not by the key.
            switch (data.EncryptionAlgo)
            {
                case EncryptionAlgo.AesCbcDepricated:
                    // This tag is decoded with no associated data, so the caller's associatedData
                    // is ignored for it.
                    return DecryptWithKey_Obsolete(data.Bytes.ToByteArray(), symKey.KeyBytes.ToByteArray(), null);

                case EncryptionAlgo.Aes128:
                    throw new ApplicationException("AesGcm128 is not supported");

                case EncryptionAlgo.Aes256:
                    // Associated data here must be byte-for-byte what SymEncrypt received, with
                    // null and empty treated alike.
                    return DecryptWithAesGcm(data, symKey, associatedData);

                default:
                    throw new ApplicationException("Unsupported EncryptionAlgo");
            }
        }

        public static byte[] SymDecrypt(string dataString, CryptoKey symKey, byte[] associatedData)
        {
            // Parses the string form into SymEncryptedBytes, then follows the same switch.
            return SymDecrypt(Obvino.Common.Proto.Crypto.SymEncryptedBytes.Create(dataString), symKey, associatedData);
        }

        public static string SymDecryptPaddedString(string dataString, CryptoKey symKey, byte[] associatedData)
        {
            return SymDecryptPaddedString(Obvino.Common.Proto.Crypto.SymEncryptedBytes.Create(dataString), symKey, associatedData);
        }

        public static string SymDecryptPaddedString(Obvino.Common.Proto.Crypto.SymEncryptedBytes data, CryptoKey symKey, byte[] associatedData)
        {
            // Decrypts, parses the plaintext as PaddedData and returns only its AsString text.
            return PaddedData.Create(SymDecrypt(data, symKey, associatedData)).AsString;
        }

        /// <summary>
        /// Encrypts using AES / CTR - does not provide authentication like GCM
        /// </summary>
        /// <param name="messageToEncrypt"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static byte[] EncryptWithAesCtr(byte[] messageToEncrypt, byte[] key)
        {
            // The output is a serialized AesCtrNonAuthBytes holding the 12-byte nonce and the
            // ciphertext. The ciphertext is as long as the message, because CTR mode needs no
            // padding.
            if (messageToEncrypt.Length >= 68719476736)
            {
                throw new ArgumentException("AES CTR (as we use it here with 12 byte Nonce and 4 byte CTR) must not encrypt a message larger than 64Gb with the same Key + Nonce. Please chunk your message into smaller pieces with each chunk having its unique Nonce");
            }

            // A fresh random nonce per call keeps each (key, nonce) pair distinct. Reusing one
            // with CTR would let the two keystreams cancel out.
            var nonce = GetRandomBytes(12);

            // The 16-byte counter block is the 12-byte random nonce followed by 4 zero bytes that
            // act as the block counter.
            byte[] precededNonce = new byte[16];

            Array.Copy(nonce, 0, precededNonce, 0, nonce.Length);

            // SicBlockCipher is BouncyCastle's counter mode. It increments the last bytes of the
            // 16-byte block for each AES block.
            var cipher = new Org.BouncyCastle.Crypto.BufferedBlockCipher(new SicBlockCipher(new AesEngine()));

            var keyParam = new ParametersWithIV(new KeyParameter(key), precededNonce);

            cipher.Init(true, keyParam);

            // For counter mode, GetOutputSize equals the input length.
            byte[] cipherText = new byte[cipher.GetOutputSize(messageToEncrypt.Length)];
            int len = cipher.ProcessBytes(messageToEncrypt, 0, messageToEncrypt.Length, cipherText, 0);

            cipher.DoFinal(cipherText, len);

            // The nonce is stored, not the 16-byte counter block. DecryptWithAesCtr rebuilds the
            // block by appending zeros again.
            return Obvino.Common.Proto.CanonicalCrypto.AesCtrNonAuthBytes.CreateWith(nonce, cipherText).ToByteArray();
        }

        /// <summary>
        /// Encrypts with a fresh 12-byte random nonce and a 16-byte tag, then returns the
        /// serialized AesGcmBytes. Example: a 100-byte message gives 116 bytes of ciphertext plus
        /// tag inside that wrapper.
        /// </summary>
        public static byte[] EncryptWithAesGcm(byte[] messageToEncrypt, byte[] key, byte[] associatedData = null)
        {
            if (messageToEncrypt.Length >= 68719476736)
            {
                throw new ArgumentException("AES GCM (as we use it here with 12 byte Nonce and 4 byte CTR) must not encrypt a message larger than 64Gb with the same (Key + Nonce). Explanation: 64Gb = (2^(4 byte CTR * 8 bit))*(16 bytes AES block size). Please chunk your message into smaller pieces with each chunk having its unique Nonce, or use a unique AES key for every chunk");
            }

            // Null associated data becomes an empty array, as DecryptWithAesGcm does too. Omitting
            // it on both sides still authenticates.
            associatedData = associatedData ?? Array.Empty<byte>();

            // 12 bytes is the GCM nonce size that needs no extra hashing. A new one per call,
            // because repeating a nonce under one key breaks GCM.
            var nonce = GetRandomBytes(12);

            var cipher = new GcmBlockCipher(new AesEngine());

            // Associated data is authenticated but not encrypted, and it is not stored in the
            // output. The decrypting side must supply it again.
            var param = new AeadParameters(new KeyParameter(key), AES_GCM_MAC_SIZE_BYTES * 8, nonce, associatedData);

            cipher.Init(true, param);

            // GetOutputSize adds the 16-byte tag to the message length when encrypting.
            byte[] cipherText = new byte[cipher.GetOutputSize(messageToEncrypt.Length)];
            int len = cipher.ProcessBytes(messageToEncrypt, 0, messageToEncrypt.Length, cipherText, 0);

            cipher.DoFinal(cipherText, len);

            // The tag length is stored next to the nonce, so DecryptWithAesGcm reads it from the
            // data instead of assuming it.
            return Obvino.Common.Proto.CanonicalCrypto.AesGcmBytes.CreateWith(nonce, AES_GCM_MAC_SIZE_BYTES, cipherText).ToByteArray();
        }


        /// <summary>
        /// Encrypts a message with AES-256-GCM symmetric encryption using the given 12-byte nonce.
        ///
        /// Returns the ciphertext followed by the 16-byte mac.
        /// </summary>
        /// <param name="messageToEncrypt">Byte-array message to encrypt</param>
        /// <param name="key">32-Byte AES Encryption Key</param>
        /// <param name="associatedData">[OPTIONAL] N-Byte array of associatedData data that is not encrypted, but is incorporated in the 
        /// MAC calculation, thus preventing its tampering. If associatedData data is not passed (or passed as null), then no associatedData data is incorporated in the MAC.
        /// </param>
        /// <param name="nonce">12-Byte nonce</param>
        /// <returns>
        /// Byte-array containing the encrypted message with its mac.
        /// </returns>
        internal static byte[] EncryptWithAesGcmHybrid(byte[] messageToEncrypt, byte[] key, byte[] associatedData, byte[] nonce)
        {
            // The hybrid variant takes its nonce from the caller, which EncryptAsymHybrid derives
            // with HKDF. It returns the raw ciphertext plus tag with no wrapper, since the nonce
            // is never stored.
            if (messageToEncrypt.Length >= 68719476736)
            {
                throw new ArgumentException("AES GCM (as we use it here with 12 byte Nonce and 4 byte CTR) must not encrypt a message larger than 64Gb with the same Key + Nonce. Please chunk your message into smaller pieces with each chunk having its unique Nonce");
            }

            // GCM nonces are 12 bytes here. Any other length would not match what
            // DecryptAsymHybrid derives.
            if (nonce.Length != 12)
            {
                throw new ArgumentException($"{nameof(nonce)} length is {nonce.Length} but we expect here exactly 12 bytes {nameof(nonce)}");
            }

            // Null associated data becomes an empty array, matching the empty array
            // DecryptAsymHybrid reads back.
            if (associatedData == null) associatedData = Array.Empty<byte>();

            var cipher = new GcmBlockCipher(new AesEngine());

            var param = new AeadParameters(new KeyParameter(key), AES_GCM_MAC_SIZE_BYTES * 8, nonce, associatedData);

            cipher.Init(true, param);

            byte[] cipherText = new byte[cipher.GetOutputSize(messageToEncrypt.Length)];
            int len = cipher.ProcessBytes(messageToEncrypt, 0, messageToEncrypt.Length, cipherText, 0);

            cipher.DoFinal(cipherText, len);

            return cipherText;
        }

        public static byte[] EncryptWithKey(byte[] messageToEncrypt, byte[] key, byte[] nonSecretPayload = null)
        {
            // Always throws, whatever is passed.
            throw new ApplicationException("This method is obsolete. Use EncryptWithAesGcm instead");
        }

        /// <summary>
        /// Mirrors EncryptWithAesCtr: it rebuilds the 16-byte counter block from the stored nonce
        /// with a zero counter and needs a 32-byte key. CTR carries no tag, so a wrong key yields
        /// wrong bytes rather than an exception.
        /// </summary>
        public static byte[] DecryptWithAesCtr(Obvino.Common.Proto.Crypto.SymEncryptedBytes data, CryptoKey symKey)
        {
            if (data == null || data.Bytes == null || data.Bytes.Length == 0)
            {
                throw new ArgumentException("data.Bytes are required!", nameof(data));
            }

            var cipherMsgObj = Obvino.Common.Proto.CanonicalCrypto.AesCtrNonAuthBytes.Create(data.Bytes);

            // A missing nonce becomes an empty array and fails the length check below.
            byte[] nonce = cipherMsgObj.Nonce?.ToByteArray() ?? Array.Empty<byte>();

            if (nonce.Length < 12)
            {
                throw new ApplicationException($"Nonce is too short - {nonce.Length} bytes");
            }

            byte[] precededNonce = new byte[16];

            // A 12-byte nonce fills the first 12 bytes, and the last 4 stay zero as the starting
            // counter, matching encryption.
            Array.Copy(nonce, precededNonce, nonce.Length);

            byte[] key = symKey.KeyBytes.ToByteArray();

            // Only the 32-byte length is accepted, the same rule SymEncrypt applies.
            if (key.Length != 32)
            {
                throw new ApplicationException($"Unsupported AES CTR key size - {key.Length} bytes");
            }

            var cipher = new Org.BouncyCastle.Crypto.BufferedBlockCipher(new SicBlockCipher(new AesEngine()));

            var keyParam = new ParametersWithIV(new KeyParameter(key), precededNonce);

            cipher.Init(false, keyParam);

            // A missing Bytes value decrypts as empty input.
            byte[] cipherText = cipherMsgObj.Bytes?.ToByteArray() ?? Array.Empty<byte>();

            byte[] plainText = new byte[cipher.GetOutputSize(cipherText.Length)];
            int len = cipher.ProcessBytes(cipherText, 0, cipherText.Length, plainText, 0);
            // DoFinal flushes any partial last block, and its count is added to len.
            len += cipher.DoFinal(plainText, len);

            return plainText;
        }

        /// <summary>
        /// The tag length is read from the stored object rather than the constant. Stored tags
        /// longer than 16 bytes are accepted and shorter ones rejected.
        /// </summary>
        public static byte[] DecryptWithAesGcm(Obvino.Common.Proto.Crypto.SymEncryptedBytes data, CryptoKey symKey, byte[] associatedData)
        {
            if (data == null || data.Bytes == null || data.Bytes.Length == 0)
            {
                throw new ArgumentException("data.Bytes are required!", nameof(data));
            }

            // Parses the nonce, tag length and ciphertext-with-tag that EncryptWithAesGcm
            // serialized.
            var cipherMsgObj = Obvino.Common.Proto.CanonicalCrypto.AesGcmBytes.Create(data.Bytes);

            // Null associated data becomes an empty array, as in EncryptWithAesGcm.
            associatedData = associatedData ?? Array.Empty<byte>();

            byte[] nonce = cipherMsgObj.Nonce?.ToByteArray() ?? Array.Empty<byte>();

            if (nonce.Length < 12)
            {
                throw new ApplicationException($"Nonce is too short - {nonce.Length} bytes");
            }

            byte[] key = symKey.KeyBytes.ToByteArray();

            if (key.Length != 32)
            {
                throw new ApplicationException($"Unsupported AES GCM key size - {key.Length} bytes");
            }

            // Refuses tags under 16 bytes, so a shortened tag in the stored data cannot weaken the
            // check.
            if (cipherMsgObj.MacLength < AES_GCM_MAC_SIZE_BYTES)
            {
                throw new ApplicationException($"Mac is too short - {cipherMsgObj.MacLength} bytes");
            }

            var cipher = new GcmBlockCipher(new AesEngine());

            // The tag bits are taken from the stored length, for example 16 bytes → 128 bits.
            var param = new AeadParameters(new KeyParameter(key), cipherMsgObj.MacLength * 8, nonce, associatedData);

            cipher.Init(false, param);

            // The tag sits at the end of this array, and GCM splits it off itself.
            byte[] cipherText = cipherMsgObj.BytesWithMac?.ToByteArray() ?? Array.Empty<byte>();

            byte[] plainText = new byte[cipher.GetOutputSize(cipherText.Length)];
            int len = cipher.ProcessBytes(cipherText, 0, cipherText.Length, plainText, 0);
            // DoFinal checks the tag and throws InvalidCipherTextException on a mismatch, whether
            // from a wrong key, changed bytes or different associated data. TrySymDecrypt catches
            // that exception. Example: 116 input bytes decrypt to 100.
            len += cipher.DoFinal(plainText, len);

            return plainText;
        }


        /// <summary>
        /// Takes the raw key, nonce, ciphertext with tag, and associated data produced by
        /// DecryptAsymHybrid, and assumes the fixed 16-byte tag.
        /// </summary>
        internal static byte[] DecryptWithAesGcmHybrid(byte[] key, byte[] nonce, byte[] ciphertext, byte[] aad)
        {
            var cipher = new GcmBlockCipher(new AesEngine());
            // The nonce and associated data must be the ones used to encrypt, or DoFinal throws on
            // the tag check.
            var param = new AeadParameters(new KeyParameter(key), AES_GCM_MAC_SIZE_BYTES * 8, nonce, aad);
            cipher.Init(false, param);

            byte[] plain = new byte[cipher.GetOutputSize(ciphertext.Length)];
            int len = cipher.ProcessBytes(ciphertext, 0, ciphertext.Length, plain, 0);
            cipher.DoFinal(plain, len);

            return plain;
        }

        /// <summary>
        /// Decrypts a message with AES-256-GCM symmetric encryption in the obsolete layout.
        ///
        /// The encrypted message input is a byte-array that contains, in this order:
        ///  * N-byte associatedData
        ///  * 16-byte nonce
        ///  * N-byte ciphertext with mac
        ///
        /// Returns the decrypted, plaintext message in a byte-array.
        /// </summary>
        /// <param name="encryptedMessage">Byte-array containing the encrypted message</param>
        /// <param name="key">32-Byte AES Encryption Key</param>
        /// <param name="associatedData">[OPTIONAL] N-Byte array of associatedData data that is included in 
        /// the mac calculation, to verify that it has not been tampered with. If null is passed, then no associatedData data is incorporated in the MAC calculation.</param>
        /// <returns>
        /// Plaintext message in a byte-array.
        /// </returns>
        public static byte[] DecryptWithKey_Obsolete(byte[] encryptedMessage, byte[] key, byte[] associatedData)
        {
            // Empty input is rejected before any parsing.
            if (encryptedMessage == null || encryptedMessage.Length == 0)
            {
                throw new ArgumentException("Encrypted Message Required!", nameof(encryptedMessage));
            }
            // Null associated data counts as zero bytes to skip.
            int associatedDataLength = associatedData != null ? associatedData.Length : 0;

            using (var cipherStream = new MemoryStream(encryptedMessage))
            using (var cipherReader = new BinaryReader(cipherStream))
            {
                // The leading associated-data bytes are skipped, not compared. Their authenticity
                // comes from passing associatedData to GCM below.
                cipherReader.ReadBytes(associatedDataLength);

                // Decrypt the message
                var nonce = cipherReader.ReadBytes(16);
                var cipher = new GcmBlockCipher(new AesEngine());
                var parms = new AeadParameters(new KeyParameter(key), AES_GCM_MAC_SIZE_BYTES * 8, nonce, associatedData);
                cipher.Init(false, parms);
                // Whatever remains after the associated data and the nonce is treated as
                // the ciphertext with its tag.
                var cipherText = cipherReader.ReadBytes(encryptedMessage.Length - associatedDataLength - nonce.Length);
                // Example: with no associated data and a 132-byte message, 16 bytes are nonce and
                // 116 are ciphertext with tag, which decrypt to 100 bytes.
                var plainText = new byte[cipher.GetOutputSize(cipherText.Length)];
                var len = cipher.ProcessBytes(cipherText, 0, cipherText.Length, plainText, 0);
                len += cipher.DoFinal(plainText, len);

                // Return the message
                return plainText;
            }
        }
        #endregion

        #region Password Based Encryption

        /// <summary>
        /// Defaults to Argon2ID when no type is given. KdfParams_ holds the serialized
        /// KdfParamsArgon2 that DeriveBytes decodes.
        /// </summary>
        public static KdfParams GetKdfParamsDefaults(KdfType? kdfType = null)
        {
            KdfParams kdfParams = new KdfParams()
            {
                KdfType = kdfType ?? KdfType.Argon2ID,
            };

            // The parameters are serialized into the KdfParams, so the exact settings travel with
            // each encrypted value.
            kdfParams.KdfParams_ = GetKdfParamsDefaultsInternal(kdfParams.KdfType);

            return kdfParams;
        }

        /// <summary>
        /// Both variants use 20 iterations and 2 lanes. Argon2I uses 2^13 = 8192 KB of memory.
        /// Other KdfType values return null.
        /// </summary>
        public static ByteString GetKdfParamsDefaultsInternal(KdfType kdfType)
        {
            int Iterations = 20;
            int MemoryPow = 16;

            switch (kdfType)
            {
                // Argon2I defaults keep the smaller memory setting.
                case KdfType.Argon2I:
                    return new KdfParamsArgon2
                    {
                        Parallelism = 2,
                        MemoryPowerOf2 = 13,
                        Iterations = Iterations,
                        AssociatedData = ByteString.Empty
                    }.GetByteString();
                case KdfType.Argon2ID:
                    // Argon2ID uses 2^16 KB of memory.
                    return new KdfParamsArgon2
                    {
                        Parallelism = 2,
                        MemoryPowerOf2 = MemoryPow,
                        Iterations = Iterations,
                        AssociatedData = ByteString.Empty
                    }.GetByteString();
            }

            // Any other type yields null parameters.
            return null;
        }

        /// <summary>
        /// 
        /// Upon encryption:
        /// a new random 64 byte salt is generated, and kdfParams (if null) is generated with default values:
        ///     Iterations = 20, 
        ///     MemoryPow = 16, 
        ///     Parallelism = 2);
        /// 
        /// Then AES key is derived from password, salt and kdfParams.
        /// 
        /// Finally 
        /// 
        ///     return new PasswordEncryptedBytes()
        ///     {
        ///         Salt = salt,
        ///         KdfParams = kdfParams,
        ///         Bytes = CryptoUtils.SymEncrypt(data, key, associatedData)
        ///     };
        ///     
        /// Upon decryption above values are copied from PasswordEncryptedBytes param
        /// </summary>
        /// <param name="data"></param>
        /// <param name="password"></param>
        /// <param name="associatedData"></param>
        /// <returns></returns>
        public static PasswordEncryptedBytes PasswordEncrypt(byte[] data, string password, ProtoBase associatedData = null, KdfParams kdfParams = null, string derivationDomain = null)
        {
            // The KdfParams object is stored in the result and also used for derivation, so
            // decryption reads the same settings back.
            var encData = new PasswordEncryptedBytes()
            {
                KdfParams = kdfParams ?? CryptoUtils.GetKdfParamsDefaults(),
            };

            // 64 random bytes, stored as an 88-character Base64 string and passed to DeriveAesKey
            // in that text form.
            var salt = CryptoUtils.GetRandomBytesToString(64);
            // Each call gets a new salt, so encrypting the same data with the same password gives
            // a different key every time.
            var key = CryptoUtils.DeriveAesKey(password, salt, encData.KdfParams, derivationDomain);

            encData.Salt = salt;
            // Associated data is serialized here. PasswordDecrypt takes raw bytes, so the caller
            // must pass the same serialization.
            encData.Bytes = CryptoUtils.SymEncrypt(data, key, associatedData == null ? null : associatedData.GetByteArray());

            return encData;
        }

        public static byte[] PasswordDecrypt(Obvino.Common.Proto.Crypto.PasswordEncryptedBytes encData, string password, byte[] associatedData, string derivationDomain = null)
        {
            // Data without KdfParams is decrypted with fixed legacy Argon2I settings: 8192 KB, 20
            // iterations, 2 lanes and fixed additional data. These are written into encData, so
            // the caller's object gains KdfParams as a side effect.
            if (encData.KdfParams == null)
            {
                var kdfParamsA2 = new KdfParamsArgon2()
                {
                    Iterations = 20,
                    MemoryPowerOf2 = 13,
                    Parallelism = 2,
                    AssociatedData = ByteString.CopyFrom(DeprecatedBytes1234)
                };

                // Once set here, the same object decrypts with these settings on any later call
                // too.
                encData.KdfParams = KdfParams.Create(KdfType.Argon2I, kdfParamsA2);
            }

            // The salt and derivation domain must match those used when encrypting, or the GCM tag
            // check fails.
            var key = CryptoUtils.DeriveAesKey(password, encData.Salt, encData.KdfParams, derivationDomain);

            return CryptoUtils.SymDecrypt(encData.Bytes, key, associatedData);
        }

        /// <summary>
        /// Fixed UTF-8 bytes used as Argon2 additional data by the legacy settings above.
        /// Initialized once with the class.
        /// </summary>
        static byte[] DeprecatedBytes1234 = GetBytesFromUtfString("1234");

        public static PasswordEncryptedBytes PasswordEncryptString(string data, string password, Obvino.Proto.ProtoBase associatedData = null)
        {
            // The text is wrapped in a StringObject so PasswordDecryptString can parse it back.
            return PasswordEncrypt(StringObject.CreateWithString(data).ToByteArray(), password, associatedData);
        }

        public static string PasswordDecryptString(Obvino.Common.Proto.Crypto.PasswordEncryptedBytes encData, string password, byte[] associatedData)
        {
            return StringObject.Create(PasswordDecrypt(encData, password, associatedData)).Value;
        }

        public static PasswordEncryptedBytes PasswordEncryptTypedData(TypedDataList typedData, string password, Obvino.Proto.ProtoBase associatedData = null)
        {
            // The list is serialized and encrypted as one unit.
            return PasswordEncrypt(typedData.GetByteArray(), password, associatedData);
        }

        public static TypedDataList PasswordDecryptTypedData(Obvino.Common.Proto.Crypto.PasswordEncryptedBytes encTypedData, string password, byte[] associatedData)
        {
            return TypedDataList.Create(PasswordDecrypt(encTypedData, password, associatedData));
        }

        public static PasswordEncryptedBytes PasswordEncryptCertifiedKeyPair(CertifiedKeyPair certifiedKeyPair, string password, Obvino.Proto.ProtoBase associatedData = null)
        {
            // The pair is wrapped as a one-item TypedDataList, which
            // PasswordDecryptCertifiedKeyPair reads back from Items[0].
            return PasswordEncryptTypedData(TypedDataList.Create(TypedData.Create(certifiedKeyPair)), password, associatedData);
        }

        public static CertifiedKeyPair PasswordDecryptCertifiedKeyPair(PasswordEncryptedBytes encCertifiedKeyPair, string password, byte[] associatedData)
        {
            // Reads Items[0] only. The list must hold at least one item of the matching type, and
            // the encrypt helpers above write exactly one.
            return TypedDataList.Create(PasswordDecrypt(encCertifiedKeyPair, password, associatedData)).Items[0].AsCertifiedKeyPair;
        }

        public static PasswordEncryptedBytes PasswordEncryptCryptoKey(CryptoKey cryptoKey, string password, Obvino.Proto.ProtoBase associatedData = null)
        {
            return PasswordEncryptTypedData(TypedDataList.Create(TypedData.Create(cryptoKey)), password, associatedData);
        }

        public static CryptoKey PasswordDecryptCryptoKey(PasswordEncryptedBytes encCryptoKey, string password, byte[] associatedData)
        {
            return TypedDataList.Create(PasswordDecrypt(encCryptoKey, password, associatedData)).Items[0].AsCryptoKey;
        }

        public static PasswordEncryptedBytes PasswordEncryptCryptoKeyPair(CryptoKeyPair keyPair, string password, Obvino.Proto.ProtoBase associatedData = null)
        {
            return PasswordEncryptTypedData(TypedDataList.Create(TypedData.Create(keyPair)), password, associatedData);
        }

        public static CryptoKeyPair PasswordDecryptCryptoKeyPair(PasswordEncryptedBytes encCertifiedKeyPair, string password, byte[] associatedData)
        {
            return TypedDataList.Create(PasswordDecrypt(encCertifiedKeyPair, password, associatedData)).Items[0].AsCryptoKeyPair;
        }
        #endregion

        #region Asym Encrypt and Decrypt

        /// <summary>
        /// Hybrid keys go to EncryptAsymHybrid. Any other key is parsed as a canonical ECC public
        /// key and goes through ECIES.
        /// </summary>
        public static AsymEncryptedBytes EncryptAsym(byte[] data, CryptoKey receiverPubKey)
        {
            // Only the receiver key's algorithm chooses the scheme. Callers do not pick it.
            if (receiverPubKey.KeyAlgo == KeyAlgo.HybridEcMlKem)
            {
                return EncryptAsymHybrid(data, receiverPubKey, null, null);
            }

            var ccReceiverPubKey = Obvino.Common.Proto.CanonicalCrypto.EccPublicKey.Create(receiverPubKey);

            return EncryptAsym(data, ccReceiverPubKey, null, null);
        }

        /// <summary>
        /// ECIES with a fresh secp256r1 ephemeral key per call. ECDH with the receiver key feeds
        /// KDF2-SHA256, which yields a 256-bit AES key and a 256-bit HMAC key, then AES-CBC with
        /// padding encrypts and HMAC-SHA256 tags. The ephemeral public key, derivation and encoding
        /// are stored with the output so DecryptAsym can rebuild the same engine.
        /// </summary>
        public static AsymEncryptedBytes EncryptAsym(byte[] data, Obvino.Common.Proto.CanonicalCrypto.EccPublicKey receiverPubKey, byte[] derivation = null, byte[] encoding = null)
        {
            // Padding lets CBC take a message of any length.
            var cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new AesEngine()));
            var basicAgreement = new ECDHBasicAgreement();
            var digest = DigestUtilities.GetDigest("SHA256");

            var kdfGen = new Kdf2BytesGenerator(digest);
            var macCalculator = new HMac(digest);

            // IesEngine joins these four parts. DecryptAsym must build the same four, in the same
            // way.
            var eciesEngine = new IesEngine(
                basicAgreement,
                kdfGen,
                macCalculator,
                cipher
            );

            // Null derivation and encoding become empty arrays, which are stored and read back as
            // empty on decryption.
            if (derivation == null) derivation = Array.Empty<byte>();
            if (encoding == null) encoding = Array.Empty<byte>();

            // Both key sizes must match the ones DecryptAsym uses, or the derived keys differ.
            var iesParams = new IesWithCipherParameters(
                derivation,
                encoding,
                256, // MAC key bits
                256  // Cipher key bits
            );

            // The ephemeral key is always secp256r1, so the receiver key must be on the same curve
            // for the agreement to work.
            var ephKeyPair = CryptoUtils.GetRandomEccKeyPair();

            // The ephemeral private key is used only here and is never returned.
            ICipherParameters ephPrivKeyParams = Extensions.AsBouncyEcPrivateKeyParams(ephKeyPair.PrivateKey);
            ICipherParameters receiverPubKeyParams = Extensions.AsBouncyEcPublicKeyParams(receiverPubKey);

            // Init with the ephemeral private key and the receiver public key yields the same ECDH
            // secret the receiver later computes from the other two halves.
            eciesEngine.Init(true, ephPrivKeyParams, receiverPubKeyParams, iesParams);

            // ProcessBlock returns the ciphertext and its HMAC tag in one array.
            byte[] encryptedMessage = eciesEngine.ProcessBlock(data, 0, data.Length);

            // Stores the ephemeral public key in canonical form, which DecryptAsym converts back
            // with AsBouncyEcPublicKeyParams.
            return AsymEncryptedBytes.CreateWith(ephKeyPair.PublicKey, encryptedMessage, derivation, encoding);
        }

        /// <summary>
        /// Makes the same scheme choice as EncryptAsym and adds a key id computed with
        /// GetPubKeyHashId over the full receiver CryptoKey, hybrid keys included.
        /// </summary>
        public static AsymEncryptedBytesWithKeyId EncryptAsymWithKeyId(byte[] data, CryptoKey receiverPubKey)
        {
            AsymEncryptedBytes encryptedBytes = receiverPubKey.KeyAlgo == KeyAlgo.HybridEcMlKem
                ? EncryptAsymHybrid(data, receiverPubKey, null, null)
                : EncryptAsym(data, Obvino.Common.Proto.CanonicalCrypto.EccPublicKey.Create(receiverPubKey), null, null);

            // GetPubKeyHashId throws unless the key is a public key.
            string keyId = GetPubKeyHashId(receiverPubKey);

            return AsymEncryptedBytesWithKeyId.Create(encryptedBytes, keyId);
        }

        /// <summary>
        /// Self-check. It converts a fresh key to canonical form and back and reports whether
        /// GetPubKeyHashId gives the same id both times. EncryptAsymWithKeyId's canonical overload
        /// depends on that.
        /// </summary>
        public static bool Test_GetPubKeyHashId()
        {
            CryptoKey originalKey = CryptoKey.FromCanonicalKey(GetRandomEccKeyPair().PublicKey);
            CryptoKey roundTripKey = CryptoKey.FromCanonicalKey(Obvino.Common.Proto.CanonicalCrypto.EccPublicKey.Create(originalKey));

            string originalHashId = GetPubKeyHashId(originalKey);
            string roundTripHashId = GetPubKeyHashId(roundTripKey);

            // True means the conversion round trip keeps the serialized CryptoKey unchanged.
            return originalHashId == roundTripHashId;
        }

        /// <summary>
        /// Converts the canonical key to CryptoKey first, so the id is taken over the same
        /// serialized form as the CryptoKey overload.
        /// </summary>
        public static AsymEncryptedBytesWithKeyId EncryptAsymWithKeyId(byte[] data, Obvino.Common.Proto.CanonicalCrypto.EccPublicKey ccReceiverPubKey)
        {
            CryptoKey receiverPubKey = CryptoKey.FromCanonicalKey(ccReceiverPubKey);

            return EncryptAsymWithKeyId(data, receiverPubKey);
        }

        /// <summary>
        /// Wraps the message in TypedData, encrypts it to the receiver, then serializes the
        /// encrypted object and certified-signs it with the sender's key. SecureData thus signs
        /// ciphertext, not plaintext.
        /// </summary>
        public static Envelope GetEnvelopeFromMessage(ProtoBase message, CryptoKey receiverPubKey, CertifiedKeyPair signingKey)
        {
            var envelope = new Envelope();

            // Scheme selection follows the receiver key, as in EncryptAsym.
            AsymEncryptedBytes encryptedMessage = EncryptAsymTyped(message, receiverPubKey);

            // The signature covers the serialized AsymEncryptedBytes, and the sender's certificate
            // is attached.
            envelope.SecureData = SignCertified(encryptedMessage, signingKey);

            return envelope;
        }

        public static AsymEncryptedBytes EncryptAsymTyped(ProtoBase obj, CryptoKey receiverPubKey)
        {
            return EncryptAsym(TypedData.Create(obj).GetByteArray(), receiverPubKey);
        }

        /// <summary>
        /// Parses csbBytes as AsymEncryptedBytes, decrypts them with the receiver key, unwraps the
        /// TypedData and parses a Message. Only decryption happens here, no signature check.
        /// </summary>
        public static Obvino.Proto.Messaging.Message DecryptEnvelopeAsMessage(ByteString csbBytes, CryptoKey receiverPrivKey)
        {
            // A hybrid key must be passed for hybrid data, because DecryptAsym dispatches on the
            // stored schema.
            byte[] decrypted = DecryptAsym(AsymEncryptedBytes.Create(csbBytes), receiverPrivKey);

            // The TypedData layer added by EncryptAsymTyped is removed before parsing.
            return Obvino.Proto.Messaging.Message.Create(TypedData.Create(decrypted).DataBytes);
        }

        /// <summary>
        /// Dispatches on the schema stored in the data. The key is converted only for the ECIES
        /// path.
        /// </summary>
        public static byte[] DecryptAsym(AsymEncryptedBytes data, CryptoKey receiverPrivKey)
        {
            // Hybrid data needs a hybrid private key, which DecryptAsymHybrid checks.
            if (data.EncryptionSchema == EncryptionSchema.HybridEcP256Mlkem768Sha256Aes256CbcSha256)
            {
                return DecryptAsymHybrid(data, receiverPrivKey);
            }

            var ccReceiverPrivKey = Obvino.Common.Proto.CanonicalCrypto.EccPrivateKey.Create(receiverPrivKey);

            return DecryptAsym(data, ccReceiverPrivKey);
        }

        /// <summary>
        /// ECIES decryption for the EciesEcP256 schema. The stored bytes hold the sender's
        /// ephemeral public key, derivation, encoding and ciphertext with tag.
        /// </summary>
        public static byte[] DecryptAsym(Obvino.Common.Proto.Crypto.AsymEncryptedBytes aebData, Obvino.Common.Proto.CanonicalCrypto.EccPrivateKey receiverPrivKey)
        {
            // Any other schema throws, including the hybrid one if it reaches this overload
            // directly.
            if (aebData.EncryptionSchema != Obvino.Common.Proto.Crypto.EncryptionSchema.EciesEcP256Sha256Aes256CbcSha256)
            {
                throw new ApplicationException($"Asym {nameof(aebData.EncryptionSchema)} = '{aebData.EncryptionSchema.ToString()}' is not supported");
            }

            // Parses the layout that AsymEncryptedBytes.CreateWith produced in EncryptAsym.
            Obvino.Common.Proto.CanonicalCrypto.IesEcP256Sha256Aes256CbcSha256Bytes iesBytes = Obvino.Common.Proto.CanonicalCrypto.IesEcP256Sha256Aes256CbcSha256Bytes.Create(aebData.Bytes);

            // The cipher, agreement, KDF and MAC must be the same as in EncryptAsym, or the MAC
            // check fails.
            var cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new AesEngine()));
            var basicAgreement = new ECDHBasicAgreement();
            var digest = DigestUtilities.GetDigest("SHA256");

            var kdfGen = new Kdf2BytesGenerator(digest);
            var macCalculator = new HMac(digest);

            var eciesEngine = new IesEngine(
                basicAgreement,
                kdfGen,
                macCalculator,
                cipher
            );

            // Derivation/encoding must match what was used during encryption
            byte[] derivationBytes = iesBytes.Derivation.ToByteArray();
            // Empty stored values give empty arrays, matching encryption when null was passed
            // there.
            byte[] encodingBytes = iesBytes.Encoding.ToByteArray();

            // Key sizes match EncryptAsym, so KDF2 yields the same AES and HMAC keys.
            var iesParams = new IesWithCipherParameters(
                derivationBytes,
                encodingBytes,
                256, // MAC key bits
                256  // Cipher key bits (AES-256)
            );

            // The receiver's private key and the sender's ephemeral public key together reproduce
            // the sender's ECDH secret.
            ICipherParameters receiverPrivKeyParams = Extensions.AsBouncyEcPrivateKeyParams(receiverPrivKey);
            ICipherParameters ephPubKeyParams = Extensions.AsBouncyEcPublicKeyParams(iesBytes.PublicKey);

            // With a wrong private key the derived MAC key differs. IesEngine then throws
            // InvalidCipherTextException instead of returning data.
            eciesEngine.Init(false, receiverPrivKeyParams, ephPubKeyParams, iesParams);

            byte[] cipherBytes = iesBytes.Bytes.ToByteArray();

            // Decrypt and return plaintext
            return eciesEngine.ProcessBlock(cipherBytes, 0, cipherBytes.Length);
        }

        /// <summary>
        /// Turns GCM tag failures into an error result. Other exceptions, such as a bad key size,
        /// an unsupported algorithm or malformed data, still propagate.
        /// </summary>
        public static HttpResponseModel<Obvino.Models.Http.BytesResponse> TrySymDecrypt(Obvino.Common.Proto.Crypto.SymEncryptedBytes data, CryptoKey symKey, byte[] associatedData)
        {
            HttpResponseModel<Obvino.Models.Http.BytesResponse> res = new HttpResponseModel<Obvino.Models.Http.BytesResponse>();

            // Null data becomes an error result rather than an exception.
            if (data == null)
            {
                res.SetError("Error - cannot decrypt null data");
                return res;
            }

            res.Data = new Obvino.Models.Http.BytesResponse();

            try
            {
                // Data stays set to an empty BytesResponse when decryption fails, with the error
                // recorded through SetError.
                res.Data.Bytes = CryptoUtils.SymDecrypt(data, symKey, associatedData);
            }
            catch (Org.BouncyCastle.Crypto.InvalidCipherTextException ex)
            {
                // Only InvalidCipherTextException is caught here.
                res.SetError("Error while calling SymDecrypt() - " + ex.Message);
            }

            return res;
        }

        /// <summary>
        /// Parses the string form first. A parsing failure is not an InvalidCipherTextException, so
        /// it propagates.
        /// </summary>
        public static HttpResponseModel<Obvino.Models.Http.BytesResponse> TrySymDecrypt(string dataString, CryptoKey symKey, byte[] associatedData)
        {
            HttpResponseModel<Obvino.Models.Http.BytesResponse> res = new HttpResponseModel<Obvino.Models.Http.BytesResponse>();

            res.Data = new Obvino.Models.Http.BytesResponse();

            try
            {
                res.Data.Bytes = CryptoUtils.SymDecrypt(dataString, symKey, associatedData);
            }
            catch (Org.BouncyCastle.Crypto.InvalidCipherTextException ex)
            {
                res.SetError("Error while calling SymDecrypt() - " + ex.Message);
            }

            return res;
        }

        /// <summary>
        /// Same pattern for padded strings: only tag failures become an error result.
        /// </summary>
        public static HttpResponseModel<Obvino.Models.Http.StringResponse> TrySymDecryptPaddedString(string dataString, CryptoKey symKey, byte[] associatedData)
        {
            HttpResponseModel<Obvino.Models.Http.StringResponse> res = new HttpResponseModel<Obvino.Models.Http.StringResponse>();

            res.Data = new Obvino.Models.Http.StringResponse();

            try
            {
                res.Data.StringValue = CryptoUtils.SymDecryptPaddedString(dataString, symKey, associatedData);
            }
            catch (Org.BouncyCastle.Crypto.InvalidCipherTextException ex)
            {
                res.SetError("Error while calling SymDecryptString() - " + ex.Message);
            }

            return res;
        }

        #endregion

        #region CertifiedKeyPair and CertificateSigningRequest (CSR) support

        /// <summary>
        /// Generates a fresh pair and writes its public key into the caller's subject object. It
        /// builds the certificate from that subject and signs it with the parent key, attaching
        /// parentCert so the chain can be followed upward.
        /// </summary>
        public static CertifiedKeyPair GetRandomCertifiedKeyPair(CryptoKey parentPriv, Obvino.Common.Proto.Crypto.Certificate parentCert, Obvino.Common.Proto.Crypto.CertifiedPublicKey subject, bool postQuantum = false)
        {
            var result = new CertifiedKeyPair
            {
                KeyPair = GetRandomAsymCryptoKeyPair(postQuantum),
            };

            // This assignment changes the subject object the caller passed in.
            subject.PublicKey = result.KeyPair.PublicKey;

            result.Certificate = Obvino.Common.Proto.Crypto.Certificate.Create(subject);
            // The signature covers CertificateData, the bytes VerifyCertificateHashSig later
            // checks.
            result.Certificate.CertifyingSig = CryptoUtils.SignCertified(result.Certificate.CertificateData, parentPriv, parentCert);

            return result;
        }

        /// <summary>
        /// Builds the subject and delegates. NotBefore is set 10 minutes in the past, so a new
        /// certificate is already valid on a clock running up to 10 minutes behind.
        /// </summary>
        public static CertifiedKeyPair GetRandomCertifiedKeyPair(CryptoKey parentPriv, Obvino.Common.Proto.Crypto.Certificate parentCert, string subjectName, string subjectType, string keyRole, DateTime expiryDate, bool postQuantum = false)
        {
            // NotAfter is converted to UTC, so an expiryDate in local time keeps its moment.
            var subj = new CertifiedPublicKey()
            {
                SubjectName = subjectName,
                SubjectType = subjectType,
                KeyRole = keyRole,
                PublicKey = null, // we do NOT store public key - MUST BE INJECTED by the caller from CertifiedKeyPair.KeyPair.PublicKey
                NotBefore = Timestamp.FromDateTime(DateTime.UtcNow.AddMinutes(-10)),
                NotAfter = Timestamp.FromDateTime(expiryDate.ToUniversalTime()),
            };

            return CryptoUtils.GetRandomCertifiedKeyPair(parentPriv, parentCert, subj, postQuantum);
        }

        /// <summary>
        /// Builds a certificate request whose data is the TypedData form of the CertifiedPublicKey,
        /// signed with the pair's own private key. VerifyCertificateSigningRequest checks that
        /// signature with the public key inside the same data.
        /// </summary>
        public static CertificateSigningRequest CreateCertificateSigningRequest(CryptoKeyPair keyPair, string keyRole, string subjectName, string subjectType, DateTime expirationDate)
        {
            // The pair's public key goes into the signed data, which binds the request to that
            // key.
            var cpk = CertifiedPublicKey.Create(keyPair.PublicKey, keyRole, subjectName, subjectType, expirationDate);

            var csr = new CertificateSigningRequest
            {
                CertificateData = TypedData.Create(cpk).GetByteString(),
            };

            // The signature covers CertificateData exactly as serialized above.
            csr.SelfSigningSig = CryptoUtils.Sign(csr.CertificateData, keyPair.PrivateKey);

            return csr;
        }

        /// <summary>
        /// Parses the request first, then checks the self-signature. errorMessage is empty on
        /// success, not null.
        /// </summary>
        public static bool VerifyCertificateSigningRequest(CertificateSigningRequest csr, out CertifiedPublicKey cpk, out string errorMessage)
        {
            // The public key used for the check comes from the data being checked, which proves
            // only possession of the matching private key.
            cpk = TypedData.Create(csr.CertificateData).AsCertifiedPublicKey;
            errorMessage = string.Empty;

            // A failure here is reported through errorMessage and false rather than an exception.
            if (!CryptoUtils.VerifyHashSig(csr.CertificateData, csr.SelfSigningSig, cpk.PublicKey))
            {
                errorMessage = "CertificateSigningRequest contains invalid signature (SelfSigningSig)";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the signature check, then the date and field checks below. Any expected value left
        /// null is not compared.
        /// </summary>
        public static bool VerifyCertificateSigningRequest(CertificateSigningRequest csr, out CertifiedPublicKey cpk, out string errorMessage, string keyRole, string subjectName, string subjectType)
        {
            if (!CryptoUtils.VerifyCertificateSigningRequest(csr, out cpk, out errorMessage))
            {
                return false;
            }

            // Dates are read through NotBeforeOrMax and NotAfterOrMin before the comparisons
            // below.
            DateTime notBefore = cpk.NotBeforeOrMax;
            DateTime notAfter = cpk.NotAfterOrMin;

            // NotAfter must be at least one minute after the local current time.
            if (notAfter < DateTime.Now.AddMinutes(1))
            {
                errorMessage = "CertificateSigningRequest contains invalid NotAfter < DateTime.Now.AddMinutes(1)";
                return false;
            }

            // A NotAfter before NotBefore is rejected before the span check.
            if (notAfter < notBefore)
            {
                errorMessage = "CertificateSigningRequest contains invalid dates - notAfter < notBefore";
                return false;
            }
            // 365 × 20 + 6 = 7306 days, the largest span allowed between the two dates.
            if (notAfter - notBefore > TimeSpan.FromDays(365 * 20 + 6)) // 20 years + 6 days
            {
                errorMessage = $"CertificateSigningRequest contains invalid dates - NotBefore and NotAfter must be within 20 years of each other or less";
                return false;
            }

            // Each expected field is compared only when not null, and the first mismatch ends the
            // check.
            if (keyRole != null && keyRole != cpk.KeyRole)
            {
                errorMessage = $"CertificateSigningRequest error: {nameof(cpk.KeyRole)}='{cpk.KeyRole}' is different from expected value of '{keyRole}'";
                return false;
            }
            if (subjectName != null && subjectName != cpk.SubjectName)
            {
                errorMessage = $"CertificateSigningRequest error: {nameof(cpk.SubjectName)}='{cpk.SubjectName}' is different from expected value of '{subjectName}'";
                return false;
            }
            if (subjectType != null && subjectType != cpk.SubjectType)
            {
                errorMessage = $"CertificateSigningRequest error: {nameof(cpk.SubjectType)}='{cpk.SubjectType}' is different from expected value of '{subjectType}'";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses a random ECC-only pair, because postQuantum is left false.
        /// </summary>
        public static CertifiedKeyPair GetRandomSelfSignedKeyPair(string keyRole)
        {
            return CryptoUtils.GetSelfSignedKeyPair(CryptoUtils.GetRandomAsymCryptoKeyPair(), keyRole);
        }

        /// <summary>
        /// The self-signed certificate has an empty subject and no dates. It is signed with the
        /// pair's own private key and a null signing certificate, so CertifyingSig.SigCertificate
        /// is null on the result.
        /// </summary>
        public static CertifiedKeyPair GetSelfSignedKeyPair(CryptoKeyPair keyPair, string keyRole)
        {
            // Without NotBefore and NotAfter, this certificate carries no validity period in its
            // data.
            var cpk = new Obvino.Common.Proto.Crypto.CertifiedPublicKey()
            {
                SubjectName = string.Empty,
                SubjectType = string.Empty,
                KeyRole = keyRole,
                PublicKey = keyPair.PublicKey,
                NotBefore = null,
                NotAfter = null,
            };

            CertifiedKeyPair certifiedKeyPair = new CertifiedKeyPair();
            certifiedKeyPair.KeyPair = keyPair;
            certifiedKeyPair.Certificate = Obvino.Common.Proto.Crypto.Certificate.Create(cpk);
            // The signing certificate is null. VerifyCertificateHashSig reads the key from
            // CertifyingSig.SigCertificate, so it has no key to use here, while
            // VerifyCertificateHashSigWithTrustedPubKey takes the key from the caller instead.
            certifiedKeyPair.Certificate.CertifyingSig = CryptoUtils.SignCertified(certifiedKeyPair.Certificate.CertificateData, keyPair.PrivateKey, null);

            return certifiedKeyPair;
        }

        #endregion

        #region Save/load CertifiedKeyPair and Cert to disk
        /// <summary>
        /// Reads the key file as a password-encrypted CryptoKeyPair and the certificate file as
        /// text. It joins the two without verifying anything.
        /// </summary>
        public static CertifiedKeyPair LoadCertifiedKeyPair(string keyPairFile, string keyPairPassword, string certFile)
        {
            // A wrong password makes PasswordDecrypt throw on the GCM tag check rather than
            // returning null.
            var encCkp = PasswordEncryptedBytes.Create(System.IO.File.ReadAllBytes(keyPairFile));
            var keyPair = CryptoUtils.PasswordDecryptCryptoKeyPair(encCkp, keyPairPassword, null);
            // The certificate is stored as text and parsed by Certificate.Create.
            var cert = Obvino.Common.Proto.Crypto.Certificate.Create(System.IO.File.ReadAllText(certFile));

            // Only a null key pair or certificate leads to the null return.
            if (keyPair != null && cert != null)
            {
                return CertifiedKeyPair.Create(keyPair, cert);
            }

            return null;
        }

        /// <summary>
        /// Loads the pair, then verifies the key match and the chain. Failure throws
        /// ApplicationException instead of returning false.
        /// </summary>
        public static CertifiedKeyPair LoadAndVerifyCertifiedKeyPair(string keyPairFile, string keyPairPassword, string certFile, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            CertifiedKeyPair ckp = LoadCertifiedKeyPair(keyPairFile, keyPairPassword, certFile);

            // VerifyCertifiedKeyPair compares the pair's public key with the certificate's before
            // validating the chain.
            if (!VerifyCertifiedKeyPair(ckp, out certContext))
            {
                throw new ApplicationException($"Error while loading CERTIFIED KEY PAIR / CERTIFICATE - '{certContext.ErrorMessage}'");
            }

            return ckp;
        }

        /// <summary>
        /// Loads and validates a certificate file. Failure throws with the context's error message.
        /// </summary>
        public static Obvino.Common.Proto.Crypto.Certificate LoadAndVerifyCertificate(string certFile, out Obvino.Common.Crypto.Certificate.CertContext certContext)
        {
            var cert = Obvino.Common.Proto.Crypto.Certificate.Create(System.IO.File.ReadAllText(certFile));

            if (!VerifyCertificate(cert, out certContext))
            {
                throw new ApplicationException($"Error while loading CERTIFICATE - '{certContext.ErrorMessage}'");
            }

            return cert;
        }
        #endregion

        #region Contact Token
        /// <summary>
        /// An empty string means the token is valid. Any other string describes the first failure.
        /// Checks run in order: presence, signature by a reputation-signer certificate, type,
        /// sender, then the recipient decrypted with the token key.
        /// </summary>
        public static string ValidateContactToken(CertifiedRecipientToken contactToken, CertifiedRecipientType certificateType, string sender, string recipient)
        {
            if (contactToken == null)
            {
                return "ContactToken is missing";
            }

            // The recipient record must be signed by a certificate whose path is exactly the
            // reputation signer role.
            if (!CryptoUtils.VerifyCertSignedBytes(contactToken.CertifiedRecipient, "/ca.root./ca.reputation./rt.sign.", out CertContext certContext))
            {
                return "Error while verifying ContactToken.CertifiedRecipient: " + certContext.ErrorMessage;
            }

            // The record is parsed only after its signature passes.
            CertifiedRecipient certifiedRecipient = CertifiedRecipient.Create(contactToken.CertifiedRecipient.Bytes);

            // The token's type must match the one the caller expects.
            if (certifiedRecipient.CertificateType != certificateType)
            {
                return $"{nameof(CertifiedRecipientToken)} contains unexpected {nameof(certifiedRecipient.CertificateType)}='{certifiedRecipient.CertificateType}' while expecting '{certificateType}'";
            }

            // The sender is compared as plain text, case included.
            if (certifiedRecipient.Sender != sender)
            {
                return $"Sender from {nameof(CertifiedRecipientToken)} ('{certifiedRecipient.Sender}') is not matching the actual sender from the Message ('{sender}')";
            }

            // The recipient is stored encrypted and is decrypted with TokenKey and no associated
            // data. A wrong key throws from SymDecrypt instead of producing a message.
            var actualRecipient = StringObject.Create(CryptoUtils.SymDecrypt(certifiedRecipient.EncryptedRecipient, contactToken.TokenKey, null)).Value;

            if (actualRecipient != recipient)
            {
                return $"Recipient from {nameof(CertifiedRecipientToken)} ('{actualRecipient}') is not matching the actual Recipient from the Message's SignedHeader ('{recipient}')";
            }

            return string.Empty;
        }

        #endregion

        #region Utility methods

        public static string GetDomain(string userName)
        {
            // Split yields exactly two parts only when the name holds a single '@'.
            var arr = userName.Split('@');
            if (arr.Length == 2)
            {
                // Only the domain is normalized. The user part is not returned.
                return arr[1].Trim().ToLower();
            }

            return null;
        }

        /// <summary>
        /// max is exclusive: GetRandomInteger(0, 50) returns 0 to 49.
        /// </summary>
        public static int GetRandomInteger(int min, int max)
        {
            var rnd = new SecureRandom();
            // A new SecureRandom per call.
            return rnd.Next(min, max);
        }

        /// <summary>
        /// The Guid is built directly from 16 random bytes.
        /// </summary>
        public static Guid GetRandomGuid()
        {
            // The Guid constructor takes the bytes in its own field order, so these bytes and
            // ToString() show them in different orders.
            return new Guid(GetRandomBytes(16));
        }

        #endregion

        #region Private Helper methods

        // Hybrid helper: HKDF (SHA256) to derive symmetric key + nonce from IKM + ML-KEM secret
        private static byte[] HkdfSha256(byte[] ikm, byte[] salt, byte[] info, int length)
        {
            // HKDF with SHA-256 first extracts a pseudorandom key from ikm and salt, then expands
            // it with info to length bytes. The hybrid helpers ask for 44 bytes.
            var hkdf = new Org.BouncyCastle.Crypto.Generators.HkdfBytesGenerator(new Org.BouncyCastle.Crypto.Digests.Sha256Digest());

            // Null salt becomes an empty array. Both hybrid helpers pass null, so they use the
            // same salt.
            if (salt == null) salt = Array.Empty<byte>();

            // info carries the associated data in both helpers. Different associated data gives a
            // different key and nonce.
            hkdf.Init(new Org.BouncyCastle.Crypto.Parameters.HkdfParameters(ikm, salt, info));

            // The output length is chosen by the caller and filled completely.
            byte[] output = new byte[length];

            hkdf.GenerateBytes(output, 0, length);

            return output;
        }

        // Hybrid encrypt/decrypt helpers (ML-KEM + ECC + AES-GCM)
        public static AsymEncryptedBytes EncryptAsymHybrid(byte[] plaintext, CryptoKey receiverPubKey, byte[] derivation = null, byte[] associatedData = null)
        {
            // Parse hybrid public key
            var hybridPub = receiverPubKey.ToHybridEcMlKemPublicKey();

            // Hybrid scheme: ML-KEM-768 encapsulation to the receiver's KEM key, plus ECDH between
            // a new sender secp256r1 key and the receiver's EC key. Both secrets feed HKDF, which
            // yields the AES-256-GCM key and nonce, so the key depends on both exchanges.
            ICipherParameters kemPub = hybridPub.MlKemPublicKey.AsBouncyMlKemPublicKeyParams();

            // Prepare domain
            ICipherParameters receiverEcPub = hybridPub.EccPublicKey.AsBouncyEcPublicKeyParams();

            // KEM encapsulation using receiver's ML-KEM public key
            if (derivation == null) derivation = Array.Empty<byte>();
            // Null associated data becomes empty. The same array is both the HKDF info and the GCM
            // associated data.
            if (associatedData == null) associatedData = Array.Empty<byte>();

            // The parameter set must be ml_kem_768 to match keys from GetRandomMlKemKeyPair.
            var kemGen = new MLKemEncapsulator(MLKemParameters.ml_kem_768);
            // Encapsulation draws fresh randomness, so each call gives a new shared secret even
            // for the same receiver.
            kemGen.Init(new ParametersWithRandom(kemPub, new SecureRandom()));
            
            // Both buffers are sized by the encapsulator itself for this parameter set.
            byte[] secret = new byte[kemGen.SecretLength];
            byte[] kemCipherText = new byte[kemGen.EncapsulationLength];

            // kemCipherText is sent to the receiver, and secret is kept only for key derivation.
            kemGen.Encapsulate(kemCipherText, 0, kemCipherText.Length, secret, 0, secret.Length);

            // Generate ephemeral KeyPair for sender
            var senderKeyPair = GetRandomAsymCryptoKeyPair();

            // Compute ECC shared secret using ephemeral private and receiver ECC public
            var eccAgree = new ECDHBasicAgreement();
            // GetRandomAsymCryptoKeyPair() without postQuantum returns a secp256r1 pair, new for
            // each message.
            eccAgree.Init(senderKeyPair.PrivateKey.AsBouncyEcPrivateKeyParams());
            // The agreement yields the x-coordinate of the shared point, which the receiver
            // reproduces with its private key and this sender's public key.
            var eccShared = eccAgree.CalculateAgreement(receiverEcPub);
            // The secret is left-padded to the field size, 32 bytes on secp256r1, so the
            // concatenation has a fixed layout even when the value has leading zeros.
            byte[] eccSecretBytes = Org.BouncyCastle.Utilities.BigIntegers.AsUnsignedByteArray(eccAgree.GetFieldSize(), eccShared);

            // Combine KEM secret + ECC secret and derive AES key + nonce via HKDF
            byte[] ikm = Org.BouncyCastle.Utilities.Arrays.Concatenate(secret, eccSecretBytes);
            // No salt is used, matching DecryptAsymHybrid.
            byte[] salt = null;
            // Binds the derived key to the associated data, as decryption reads the same stored
            // bytes.
            byte[] info = associatedData; // bind AEAD associated data
            // 44 bytes: 32 for the AES-256 key and 12 for the GCM nonce.
            byte[] hkdfOut = HkdfSha256(ikm, salt, info, 32 + 12);
            // Bytes 0 to 31 become the key.
            byte[] key = Org.BouncyCastle.Utilities.Arrays.CopyOfRange(hkdfOut, 0, 32);
            // Bytes 32 to 43 become the nonce. Since every call has a new KEM secret and ephemeral
            // key, the key and nonce change together, and the nonce is never stored.
            byte[] nonce = Org.BouncyCastle.Utilities.Arrays.CopyOfRange(hkdfOut, 32, 44);

            // AES-GCM encrypt with AAD
            byte[] cipherText = CryptoUtils.EncryptWithAesGcmHybrid(plaintext, key, associatedData, nonce);

            // Build canonical object
            var obj = new Obvino.Common.Proto.CanonicalCrypto.HybridEcP256Mlkem768Sha256Aes256CbcSha256Bytes()
            {
                MlKemEncapsulation = ByteString.CopyFrom(kemCipherText),
                SenderEcPublicKey = senderKeyPair.PublicKey,
                Derivation = ByteString.CopyFrom(derivation ?? Array.Empty<byte>()),
                AssociatedData = ByteString.CopyFrom(associatedData ?? Array.Empty<byte>()),
                Bytes = ByteString.CopyFrom(cipherText)
            };

            // Wraps the hybrid object so its schema tag routes DecryptAsym to DecryptAsymHybrid.
            return AsymEncryptedBytes.CreateWith(obj);
        }

        /// <summary>
        /// Checks the schema and the key algorithm, then mirrors EncryptAsymHybrid. KEM
        /// decapsulation and ECDH recover both secrets, the secrets are joined in the same order,
        /// and HKDF rederives the key and nonce.
        /// </summary>
        public static byte[] DecryptAsymHybrid(AsymEncryptedBytes encryptedBytes, CryptoKey recipientPrivateKey)
        {
            // Only hybrid data is accepted, and other schemas throw ArgumentException.
            if (encryptedBytes.EncryptionSchema != EncryptionSchema.HybridEcP256Mlkem768Sha256Aes256CbcSha256)
            {
                throw new ArgumentException($"{nameof(encryptedBytes)}.{nameof(encryptedBytes.EncryptionSchema)} ({encryptedBytes.EncryptionSchema}) is different from expected value of {nameof(EncryptionSchema)}.{nameof(EncryptionSchema.HybridEcP256Mlkem768Sha256Aes256CbcSha256)}");
            }

            // The private key must be the combined hybrid kind, because both halves are needed
            // below.
            if (recipientPrivateKey.KeyAlgo != KeyAlgo.HybridEcMlKem)
            {
                throw new ArgumentException($"{nameof(recipientPrivateKey)}.{nameof(recipientPrivateKey.KeyAlgo)} ({recipientPrivateKey.KeyAlgo}) is different from expected value of {nameof(KeyAlgo)}.{KeyAlgo.HybridEcMlKem}");
            }

            // Recover typed hybrid private key
            var hybridPriv = recipientPrivateKey.ToHybridEcMlKemPrivateKey();
            // The EC half takes part in the ECDH agreement.
            var ecPriv = hybridPriv.EccPrivateKey.AsBouncyEcPrivateKeyParams();
            // The ML-KEM half decapsulates the stored encapsulation.
            var kemPriv = hybridPriv.MlKemPrivateKey.AsBouncyMlKemPrivateKeyParams();

            // Extract canonical object carried in encryptedBytes.Bytes
            var hybridData = Obvino.Common.Proto.CanonicalCrypto.HybridEcP256Mlkem768Sha256Aes256CbcSha256Bytes.Create(encryptedBytes.Bytes);

            // KEM decapsulate
            var kemDec = new MLKemDecapsulator(MLKemParameters.ml_kem_768);
            // The parameter set must match the encapsulator's.
            kemDec.Init(kemPriv);
            // The buffer is sized by the decapsulator, matching the encapsulator's SecretLength.
            byte[] secret = new byte[kemDec.SecretLength];
            // With a wrong key, ML-KEM decapsulation returns a different secret rather than an
            // error. The failure then shows up as a GCM tag error at the end.
            kemDec.Decapsulate(hybridData.MlKemEncapsulation.ToByteArray(), 0, hybridData.MlKemEncapsulation.Length, secret, 0, secret.Length);

            // ECC shared secret using receiver private and sender ephemeral public
            var eccAgree = new ECDHBasicAgreement();
            // The receiver's EC private key pairs with the sender's stored public key, reproducing
            // the sender's ECDH secret.
            eccAgree.Init(ecPriv);
            // The sender's ephemeral public key comes from the stored object.
            var eccShared = eccAgree.CalculateAgreement(hybridData.SenderEcPublicKey.AsBouncyEcPublicKeyParams());
            // Padded to the field size exactly as on encryption, so the HKDF input matches byte
            // for byte.
            byte[] eccSecretBytes = Org.BouncyCastle.Utilities.BigIntegers.AsUnsignedByteArray(eccAgree.GetFieldSize(), eccShared);

            // Combine KEM + ECC secrets and derive AES key + nonce via HKDF
            byte[] ikm = Org.BouncyCastle.Utilities.Arrays.Concatenate(secret, eccSecretBytes);
            // Null salt, as on encryption.
            byte[] salt = null;
            // Associated data is taken from the stored object, not from a caller, so it is exactly
            // what the sender used.
            byte[] info = hybridData.AssociatedData.ToByteArray();
            // The same 44-byte split as encryption: key in bytes 0 to 31, nonce in bytes 32 to 43.
            byte[] hkdfOut = HkdfSha256(ikm, salt, info, 32 + 12);
            byte[] key = Org.BouncyCastle.Utilities.Arrays.CopyOfRange(hkdfOut, 0, 32);
            byte[] nonce = Org.BouncyCastle.Utilities.Arrays.CopyOfRange(hkdfOut, 32, 44);

            // The stored associated data is used both as HKDF info above and as GCM associated
            // data here. Any change to it fails the tag check.
            return CryptoUtils.DecryptWithAesGcmHybrid(key, nonce, hybridData.Bytes.ToByteArray(), hybridData.AssociatedData.ToByteArray());
        }

        #region Password hash helpers

        public static byte[] GetUsernamePasswordHashHash(string username, byte[] passwordHashBytes)
        {
            // The username's UTF-8 bytes come first and the password hash second. Swapping them
            // changes every result.
            return CryptoUtils.GetHash(
                    CryptoUtils.GetBytesFromUtfString(username.ToLower().Trim())
                    .Concat(passwordHashBytes)
                    .ToArray()
                    , HashAlgo.Sha3)
                .HashBytes.ToByteArray();
        }

        /// <summary>
        /// Hashes the username-password hash followed by the enclave salt with SHA3-256 and keeps
        /// only the first 16 bits. bitsLength 16 is the only accepted value.
        /// </summary>
        public static byte[] GetPasswordHashPartial(byte[] usernamePasswordHashHash, byte[] enclaveSalt, int bitsLength = 16)
        {
            // The two inputs are joined into one array, with the username-password hash first and
            // the salt after it.
            byte[] combinedBytes = new byte[usernamePasswordHashHash.Length + enclaveSalt.Length];
            usernamePasswordHashHash.CopyTo(combinedBytes, 0);
            enclaveSalt.CopyTo(combinedBytes, usernamePasswordHashHash.Length);
            // The full 32-byte hash is computed, and only its start is kept below.
            var serverStoredPasswordPartialBytes = CryptoUtils.GetHash(combinedBytes, HashAlgo.Sha3).HashBytes.ToByteArray();

            // Any other bitsLength throws, even though the hash has already been computed.
            if (bitsLength != 16)
            {
                throw new ApplicationException($"{nameof(GetPasswordHashPartial)} - bitsLength={bitsLength} is not supported");
            }

            // 16 bits = the first 2 bytes of the hash.
            return [serverStoredPasswordPartialBytes[0], serverStoredPasswordPartialBytes[1]];
        }

        #endregion

        #endregion
        #endregion
        #endregion
    }
}

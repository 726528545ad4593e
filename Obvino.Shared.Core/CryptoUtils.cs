/*
 * Collects the program's cryptographic helpers as static methods built on BouncyCastle and
 * Konscious Argon2i: random values, password hashing and key derivation, EC key generation, ECDSA
 * signing over SHA-3 hashes, certificate-backed verification, AES-GCM and password-based
 * encryption, and ECIES-style asymmetric encryption. Higher-level methods are layered on lower
 * ones. SignCertified and the Verify methods wrap Sign and VerifyCryptoSig, PasswordEncrypt wraps
 * DeriveAesKey and SymEncrypt, and envelopes combine EncryptAsym with SignCertified. Keys and
 * results travel as protobuf messages such as CryptoKey, EccPrivateKey, CryptoSig and
 * SymEncryptedBytes, which each call converts into BouncyCastle parameter objects. Every method
 * creates its own random source, digest or cipher, so calls share no mutable state except the
 * certificate cache that validation reads.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Sec;
using Org.BouncyCastle.Asn1.TeleTrust;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Math.EC;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Google.Protobuf;
using Obvino.Proto;
using Obvino.Proto.Crypto;
using Obvino.Proto.Discovery;
using Obvino.Proto.CanonicalCrypto;
using Obvino.Proto.Messaging;
using Obvino.Shared.Core.Certificate;

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Obvino.Models.Http;
using System.Text.Json;

namespace Obvino.Shared.Core 
{
	public class CryptoUtils
	{
		/// <summary>
		/// Tag length in bytes for AES-GCM. EncryptWithAesGcm also uses it as its nonce length, so
		/// the nonces it produces are 16 bytes, and DecryptWithKey reads this many bytes as its
		/// nonce.
		/// </summary>
		private const int AES_GCM_MAC_SIZE_BYTES = 16;

        /// <summary>
        /// Returns length bytes from GenerateSeed on a fresh SecureRandom. Every random key, salt
        /// and nonce in this class is drawn through here.
        /// </summary>
        public static byte[] GetRandomBytes(int length) {
            var random = new SecureRandom();
            
            return random.GenerateSeed(length);
        }

		// Convenience Apis

        public static string GetRandomBytesToString(int bytesLength) {
            var randomBytes = GetRandomBytes(bytesLength);
            return Convert.ToBase64String(randomBytes);
        }

        /// <summary>
        /// Draws stringLength random bytes and keeps the first stringLength Base64 characters.
        /// Base64 of n bytes has 4*ceil(n/3) characters, so 10 bytes give 16 and the cut to 10
        /// always fits; 0 gives an empty string.
        /// </summary>
        public static string GetRandomBytesToStringLength(int stringLength) {
            var randomBytes = GetRandomBytes(stringLength);
            return Convert.ToBase64String(randomBytes).Substring(0, stringLength);
        }

        private const string LOWERCASE_CHARS = "abcdefghijklmnopqrstuvwxyz";

        /// <summary>
        /// Each character is picked independently and uniformly from the 26 lowercase letters. A
        /// length of zero gives an empty string, and a negative length throws from the
        /// StringBuilder constructor.
        /// </summary>
        public static string GetRandomLowercaseLetters(int length) {
            var result = new StringBuilder(length);

            for (int i = 0; i < length; i++) {
                int randomIndex = GetSecureRandomIndex(LOWERCASE_CHARS);
                result.Append(LOWERCASE_CHARS[randomIndex]);
            }

            return result.ToString();
        }

        private const string UPPERCASE = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string LOWERCASE = "abcdefghijklmnopqrstuvwxyz";
        private const string NUMBERS = "0123456789";
        private const string SYMBOLS = "!@#$%^&*()-_=+[]{};:'\",.<>?/~";
        /// <summary>
        /// Pool for every character after the first four of a password. It contains all four
        /// classes, so the later draws can repeat any class.
        /// </summary>
        private const string ALLCHARS = UPPERCASE + LOWERCASE + NUMBERS + SYMBOLS;

        /// <summary>
        /// Draws one character from each class first, fills up to length from ALLCHARS, then
        /// shuffles so the guaranteed four don't always lead. For length 8 that is four class picks
        /// plus four pool picks, shuffled together. Because the loop starts at 4, any length below
        /// 4 still returns 4 characters.
        /// </summary>
        public static string GetRandomPassword(int length) {
            char upperChar = UPPERCASE[GetSecureRandomIndex(UPPERCASE)];
            char lowerChar = LOWERCASE[GetSecureRandomIndex(LOWERCASE)];
            char numberChar = NUMBERS[GetSecureRandomIndex(NUMBERS)];
            char symbolChar = SYMBOLS[GetSecureRandomIndex(SYMBOLS)];

            var r = new StringBuilder();
            r.Append(upperChar);
            r.Append(lowerChar);
            r.Append(numberChar);
            r.Append(symbolChar);

            for (var i = 4; i < length; i++) {
                int nextIndex = GetSecureRandomIndex(ALLCHARS);
                r.Append(ALLCHARS[nextIndex]);
            }

            return RandomizeString(r.ToString());
        }

        /// <summary>
        /// Returns an index in [0, source.Length - 1], using a new SecureRandom on each call.
        /// </summary>
        private static int GetSecureRandomIndex(string source) {
            return new SecureRandom().Next(source.Length);
        }

        /// <summary>
        /// Fisher–Yates shuffle: i walks from the last index down to 1, and array[i] is swapped
        /// with a random j in [0, i], which makes every permutation equally likely. For "abc", i=2
        /// picks j from 0..2, then i=1 picks j from 0..1.
        /// </summary>
        public static string RandomizeString(string input) {
            char[] array = input.ToCharArray();
            // SecureRandom derives from System.Random, so Next(0, i + 1) has Random's exclusive
            // upper bound and j can equal i.
            Random rng = new SecureRandom();

            for (int i = array.Length - 1; i > 0; i--) {
                int j = rng.Next(0, i + 1);

                char temp = array[i];
                array[i] = array[j];
                array[j] = temp;
            }
            return new string(array);
        }


		#region Conversion Utils

		public static byte[] GetBytesFromUtfString(string utf8String) {
			return Encoding.UTF8.GetBytes(utf8String);
		}

		/// <summary>
		/// Encoding.UTF8 replaces invalid byte sequences with the replacement character instead of
		/// throwing.
		/// </summary>
		public static string GetUtfStringFromBytes(byte[] bytes) {
			return Encoding.UTF8.GetString(bytes);
		}
		#endregion Utility functions

		#region Password/KeyDerivation Algorithms

		/// <summary>
		/// Hashes a password with Argon2i, using the Base64 salt and the UTF-8 user name as
		/// associated data, so the same password under another salt or user name gives a different
		/// hash. The 128 output bytes are returned as 172 Base64 characters. Changing any parameter
		/// below changes every hash, and stored hashes would then no longer match.
		/// </summary>
		public static string GetPasswordHash(string password, string saltBase64, string userName) {
			byte[] passwordBytes = GetBytesFromUtfString(password);
			byte[] saltBytes = Convert.FromBase64String(saltBase64);
			byte[] userNameBytes = GetBytesFromUtfString(userName);

			var argon2i = new Konscious.Security.Cryptography.Argon2i(passwordBytes);
			// These settings (2 lanes, MemorySize 8192, 20 passes) are repeated in DeriveKey and
			// DeriveAppAccountSymKey. DeriveEccPrivateKey uses 3 passes instead.
			argon2i.DegreeOfParallelism = 2;
			argon2i.MemorySize = 8192;
			argon2i.Iterations = 20;
			argon2i.Salt = saltBytes;
			argon2i.AssociatedData = userNameBytes;

			byte[] haltHashBytes = argon2i.GetBytes(128);
			var result = Convert.ToBase64String(haltHashBytes);

			return result;
		}

		/// <summary>
		/// Derives a 32-byte key from a password and a Base64 salt, so equal inputs always
		/// reproduce the same key. A salt that isn't valid Base64 makes Convert.FromBase64String
		/// throw FormatException.
		/// </summary>
		public static byte[] DeriveKey(string password, string saltBase64) {
			byte[] passwordBytes = GetBytesFromUtfString(password);
			byte[] saltBytes = Convert.FromBase64String(saltBase64);
			// Fixed associated data shared by DeriveKey, DeriveAppAccountSymKey and
			// DeriveEccPrivateKey. Altering it changes every key these methods derive, including
			// keys for data that is already encrypted.
			byte[] associatedData = GetBytesFromUtfString("1234");

			var argon2i = new Konscious.Security.Cryptography.Argon2i(passwordBytes);
			argon2i.DegreeOfParallelism = 2;
			argon2i.MemorySize = 8192;
			argon2i.Iterations = 20;
			argon2i.Salt = saltBytes;
			argon2i.AssociatedData = associatedData;

			byte[] resultBytes = argon2i.GetBytes(32);

			return resultBytes;
		}

		/// <summary>
		/// Wraps the 32 derived bytes as an AES CryptoKey. PasswordEncrypt and PasswordDecrypt both
		/// call this with the stored salt, which is how the two sides arrive at the same key.
		/// </summary>
		public static CryptoKey DeriveAesKey(string password, string saltBase64) {
            return CryptoKey.CreateAes(DeriveKey(password, saltBase64));
        }

        /// <summary>
        /// Derives a per-application key from an account key. The account key's bytes act as the
        /// Argon2i password and the app name as the salt. Because the name is trimmed and
        /// lowercased first, " Notes " and "notes" give the same key, while different names give
        /// unrelated keys.
        /// </summary>
        public static CryptoKey DeriveAppAccountSymKey(CryptoKey accountSym, string appName) {
            appName = appName.Trim().ToLower();
            byte[] passwordBytes = accountSym.KeyBytes.ToByteArray();
            byte[] saltBytes = GetBytesFromUtfString(appName);
			byte[] associatedData = GetBytesFromUtfString("1234");

            var argon2i = new Konscious.Security.Cryptography.Argon2i(passwordBytes);
            argon2i.DegreeOfParallelism = 2;
            argon2i.MemorySize = 8192;
            argon2i.Iterations = 20;
            argon2i.Salt = saltBytes;
            argon2i.AssociatedData = associatedData;

            byte[] resultBytes = argon2i.GetBytes(32);

            return CryptoKey.CreateAes(resultBytes);
        }
        
        /// <summary>
        /// Only Secp256R1 and Secp384R1 are mapped to SEC names; every other enum value returns
        /// null.
        /// </summary>
        public static string GetSecCurveName( EccCurve eccCurve ) {
            switch (eccCurve) {
                case EccCurve.Secp256R1        : return "secp256r1";
                case EccCurve.Secp384R1        : return "secp384r1";
                default: return (null);
            }
        }

        /// <summary>
        /// Looks up the SEC named-curve parameters: the curve, base point G, order N and cofactor
        /// H. Every key and signature operation here builds its ECDomainParameters from this
        /// result.
        /// </summary>
        public static X9ECParameters GetEccCurve(EccCurve eccCurve) {
            var name = GetSecCurveName( eccCurve);
            return Org.BouncyCastle.Asn1.Sec.SecNamedCurves.GetByName( name );
        }

        /// <summary>
        /// Deterministic pair: the same password, salt and curve always reproduce the same private
        /// scalar and therefore the same public key.
        /// </summary>
        public static EccKeyPair DeriveEccKeyPair(string password, string saltBase64, EccCurve eccCurve) {
            var curve = GetEccCurve(eccCurve);
            
            var result = new EccKeyPair();
            result.PrivateKey = DeriveEccPrivateKey(password, saltBase64, eccCurve);
            result.PublicKey = CalculateEccPublicKey(result.PrivateKey);

            return result;
        }

        /// <summary>
        /// Turns a password into a private scalar. Argon2i produces as many bytes as the curve
        /// order N has, the bytes are read as an unsigned integer and reduced mod N, and zero is
        /// rejected, leaving d in [1, N-1]. For secp256r1, N is 32 bytes long, so 32 bytes are
        /// drawn; for secp384r1, 48.
        /// </summary>
        public static EccPrivateKey DeriveEccPrivateKey(string password, string saltBase64, EccCurve eccCurve) {
            // we have the following parameters
            // class X9ECParameters
            //  - ECCurve Curve;
            //  - ECPoint G; // this is base point
            //  - BigInteger N; // this is a EccPrivateKey upper boundary
            //  - BigInteger H;
            byte[] passwordBytes = GetBytesFromUtfString(password);
            byte[] saltBytes = Convert.FromBase64String(saltBase64);
            byte[] associatedData = GetBytesFromUtfString("1234");

            var argon2i = new Konscious.Security.Cryptography.Argon2i(passwordBytes);
            argon2i.DegreeOfParallelism = 2;
            argon2i.MemorySize = 8192;
            // Only 3 passes here, unlike the 20 in the other derivations. Changing this count
            // would derive a different key pair from the same password.
            argon2i.Iterations = 3;
            argon2i.Salt = saltBytes;
            argon2i.AssociatedData = associatedData;

            // derive ECC Curve using given name
            var curve = GetEccCurve(eccCurve);
            
            // These domain parameters are built only for the ValidatePrivateScalar check below.
            var Q = new ECDomainParameters(curve.Curve, curve.G, curve.N, curve.H);

            // get max number of bytes we need to create private key
            int N_byteCount = curve.N.ToByteArrayUnsigned().Length;

            // get N_byteCount bytes
            byte[] dBytes = argon2i.GetBytes(N_byteCount);

            // The reduction mod N keeps d below N, and the check rejects d = 0, which has no valid
            // public key.
            var d = new BigInteger(1, dBytes).Mod(curve.N);
            if(d.CompareTo(BigInteger.One) < 0) { throw new ApplicationException("possibility of this ever happening is extemelly low but if you see this then please try some different password "); }

            // ValidatePrivateScalar throws for any scalar outside [1, N-1]. D is then stored with
            // BigInteger.ToByteArray, which is signed and can add a leading zero byte, giving 33
            // bytes for a 256-bit value whose top bit is set. Every reader here parses D back with
            // new BigInteger(1, ...), so that extra byte does not change the value.
            Q.ValidatePrivateScalar(d);

            // return d as Private Key
            var result = new EccPrivateKey() {
                D = ByteString.CopyFrom(d.ToByteArray()),
                EccCurve = eccCurve,
            };

            return result;
		}

        /// <summary>
        /// Prints the comparison result, sign values and bit lengths of two integers to the
        /// console. Because of Conditional("DEBUG"), calls to this method are dropped unless the
        /// DEBUG symbol is defined.
        /// </summary>
        [Conditional("DEBUG")]
        public static void DebugCompare(BigInteger a, BigInteger b, String labelA, String labelB) {
            var output = new StringBuilder();
            output.AppendLine($"{labelA}.CompareTo({labelB}) = {a.CompareTo(b)}");
            output.AppendLine($"{labelA}.SignValue = {a.SignValue}, {labelB}.SignValue = {b.SignValue}");
            output.AppendLine($"{labelA}.BitLength = {a.BitLength}, {labelB}.BitLength = {b.BitLength}");
            Console.WriteLine(output.ToString());
        }
        
        /// <summary>
        /// Computes the public point Q = d·G on the key's curve and returns its X and Y
        /// coordinates. Normalize converts the point to affine form, so XCoord and YCoord hold the
        /// real coordinates. A d that is not below N throws ApplicationException.
        /// </summary>
        public static EccPublicKey CalculateEccPublicKey(EccPrivateKey ccPrivKey) {
            var result = new EccPublicKey() { EccCurve = ccPrivKey.EccCurve };
            
            var curve = GetEccCurve( ccPrivKey.EccCurve );
            var domain = new ECDomainParameters(curve.Curve, curve.G, curve.N, curve.H);

            // D is read as unsigned, so a leading zero byte added by ToByteArray is ignored.
            var d = new BigInteger(1, ccPrivKey.D.ToByteArray());

            if (d.CompareTo(curve.N) != -1) {
                throw new ApplicationException("we have created invalid ECC PrivateKey: d > n which is wrong");
            }

            var privKey = new ECPrivateKeyParameters(d, domain);
            var rawPubKey = curve.G.Multiply( new BigInteger(1, ccPrivKey.D.ToByteArray() )).Normalize();

            var pubKey = new ECPublicKeyParameters( rawPubKey, domain );

            // The coordinates are stored signed via ToByteArray, so either may carry a leading
            // zero byte. GetPubKeyPoint reads them back as unsigned.
            var xBytes = pubKey.Q.XCoord.ToBigInteger().ToByteArray();
            var yBytes = pubKey.Q.YCoord.ToBigInteger().ToByteArray();
            result.XQ = ByteString.CopyFrom(xBytes);
            result.YQ = ByteString.CopyFrom(yBytes);
            
            return result;
        }
        #endregion Password/KeyDerivation Algorithms

        #region Creating New Naked Keys

        // S1 - return CryptoKey with following properties set:
        // - KeyAlgo = KeyAlgo.Aes256
        // - KeyBytes = <32 bytes of new random generator>

        public static CryptoKey GetRandomSymKey() {
            // SymEncrypt accepts only keys of exactly this length.
            byte[] randomBytes = GetRandomBytes(32);  // AES 256 bit key
            var result = new CryptoKey() {
                KeyAlgo = KeyAlgo.Aes256,
                KeyBytes = ByteString.CopyFrom(randomBytes)
            };
            return result;
        }

        // S2 - csharp implementation
        // - return ECC EccPrivateKey with the valid random 'd' value
        // - other parameters set accordingly

        public static EccPrivateKey GetRandomEccPrivateKey(EccCurve eccCurve) {
            // Same scheme as DeriveEccPrivateKey, but with SecureRandom bytes in place of Argon2i
            // output. It draws as many bytes as N has, reduces them mod N, rejects zero, and
            // range-checks the result with ValidatePrivateScalar.
            var curve = GetEccCurve(eccCurve);

            var Q = new ECDomainParameters(curve.Curve, curve.G, curve.N, curve.H);

            // get max number of bytes we need to create private key
            int N_byteCount = curve.N.ToByteArrayUnsigned().Length;

            // get N_byteCount bytes
            byte[] dBytes = GetRandomBytes(N_byteCount);

            var d = new BigInteger(1, dBytes).Mod(curve.N);
            if(d.CompareTo(BigInteger.One) < 0) { throw new ApplicationException("possibility of this ever happening is extemelly low but if you see this then please try some different password "); }

            Q.ValidatePrivateScalar(d);

            // return d as Private Key
            var result = new EccPrivateKey() {
                D = ByteString.CopyFrom(d.ToByteArray()),
                EccCurve = eccCurve,
            };

            return result;
        }

        // S3 - return canonical AsymKeyPair with the following changes:
        // .PrivateKey.Curve = default ECC curve
        // .PrivateKey.D = new valid random private ECC number

        public static EccKeyPair GetRandomAsymKeyPair() {
            // The default asymmetric pair is on secp256r1. EncryptAsym takes its ephemeral keys
            // from here.
            return GetRandomEccKeyPair(EccCurve.Secp256R1);
        }
        
        /// <summary>
        /// The same kind of secp256r1 pair, converted into the CryptoKeyPair message used by
        /// certificates and password-protected storage.
        /// </summary>
        public static CryptoKeyPair GetRandomAsymCryptoKeyPair() {
            var r = GetRandomEccKeyPair(EccCurve.Secp256R1);
            return CryptoKeyPair.Create(r);
        }

        /// <summary>
        /// The private key is drawn first and the public key is computed from it, so the two always
        /// correspond.
        /// </summary>
        public static EccKeyPair GetRandomEccKeyPair(EccCurve eccCurve) {
            var result = new EccKeyPair() {
                PrivateKey = GetRandomEccPrivateKey(eccCurve),    
            };
            result.PublicKey = CalculateEccPublicKey(result.PrivateKey);
            return result;
        }
        #endregion Creating Naked Keys

        #region Core Primitives: Sign and GetCryptoHash
        
        /// <summary>
        /// Signs with ECDSA. It converts the CryptoKey into a curve and scalar, hashes the data
        /// with the default SHA3-512, signs that digest and packs r and s into an EcDsaSignature.
        /// The CryptoSig also keeps the hash itself, so VerifyCryptoSig can recompute it with the
        /// recorded algorithm and compare before checking the signature. ECDSA uses only the
        /// leftmost digest bits up to N's bit length, which is 256 of the 512 on secp256r1.
        /// </summary>
        public static CryptoSig Sign(byte[] data, CryptoKey privKey) {
            var ccPrivKey = EccPrivateKey.Create(privKey);
            
            var curve = GetEccCurve(ccPrivKey.EccCurve);
            var domain = new ECDomainParameters(curve.Curve, curve.G, curve.N, curve.H);
            var parameters = new ECPrivateKeyParameters(new BigInteger(1, ccPrivKey.D.ToByteArray()), domain);

            // Without a k calculator, ECDsaSigner draws k at random, so signing the same data
            // twice gives different r and s, and both results verify.
            var signer = new ECDsaSigner();
            signer.Init(true, parameters);
            CryptoHash ch = GetHash(data);
            var dataHash = ch.HashBytes.ToByteArray();
            BigInteger[] components = signer.GenerateSignature(dataHash);

            var sig = new EcDsaSignature();
            // r and s are stored signed via ToByteArray; VerifyCryptoSig reads them back as
            // unsigned integers.
            sig.R = ByteString.CopyFrom(components[0].ToByteArray());
            sig.S = ByteString.CopyFrom(components[1].ToByteArray());

            var result = new CryptoSig() {
                SigType = SigType.EcDsa384,
                SignedHash = ch,
                SigBytes = sig.GetByteString(),
            };

            return result;
        }

        /// <summary>
        /// Identifies a public key by the hash of its whole serialized CryptoKey message, so a
        /// difference in any field gives a different id. Keys whose KeyType is not Public throw
        /// InvalidParameterException.
        /// </summary>
        public static string GetPubKeyHashId( CryptoKey pubKey ) {
            if( pubKey.KeyType != KeyType.Public ) {
                throw new InvalidParameterException( $"only Public Keys are supported by GetPubKeyHashId(). Received pubKey.KeyType = '{pubKey.KeyType}' while expecting 'KeyType.Public'");
            }

            var bytes = pubKey.ToByteArray();
            // GetDigestImplementation maps HashAlgo.ShA256 to a SHA3-256 digest, so this id is a
            // SHA3-256 value.
            var hash = GetHash(bytes, HashAlgo.ShA256);
            return hash.GetBase64Safe();
        }

        public static CryptoHash GetHash( ByteString data ) {
            return GetHash( data.ToByteArray() );
        }
        
        public static CryptoHash GetHash( ByteString data, HashAlgo hashAlgo) {
            return GetHash( data.ToByteArray(), hashAlgo );
        }
        
        /// <summary>
        /// The default hash for signatures is SHA3-512, which gives 64-byte digests.
        /// </summary>
        public static CryptoHash GetHash(byte[] data) {
            return GetHash(data, HashAlgo.ShA3_512);
        }

        /// <summary>
        /// A fresh digest object is created on each call, so callers never share digest state. The
        /// algorithm is recorded alongside the bytes.
        /// </summary>
        public static CryptoHash GetHash(byte[] data, HashAlgo hashAlgo) {
            var digest = GetDigestImplementation(hashAlgo);
            return CryptoHash.CreateHash(GetHashBytes(data, digest), hashAlgo);
        }
        /// <summary>
        /// Only two values are mapped, both to SHA-3 digests: ShA256 to SHA3-256 and ShA3_512 to
        /// SHA3-512. Any other value throws ArgumentException.
        /// </summary>
        public static IDigest GetDigestImplementation( HashAlgo hashAlgo ) {
            switch( hashAlgo ) {
                case HashAlgo.ShA256: return ( new Sha3Digest( 256 ) );
                case HashAlgo.ShA3_512: return ( new Sha3Digest( 512 ) );
            }

            throw new ArgumentException($"Unsupported hash algorithm '{hashAlgo.ToString()}'");
        }

        /// <summary>
        /// Feeds all of data to the digest and finalizes it into a buffer of the digest's size,
        /// which is 32 or 64 bytes for the digests above. DoFinal also resets the digest, leaving
        /// it ready for reuse.
        /// </summary>
        public static byte[] GetHashBytes( byte[] data, IDigest initializedDigest ) {
            initializedDigest.BlockUpdate(data, 0, data.Length);
            byte[] result = new byte[initializedDigest.GetDigestSize()];
            initializedDigest.DoFinal(result, 0);
            return result;
        }

        #endregion Core Primitives: Sign and GetCryptoHash

        #region Core Support Primitives

        /// <summary>
        /// ByteString overload: copies the data into an array and signs that.
        /// </summary>
        public static CryptoSig Sign(Google.Protobuf.ByteString data, CryptoKey privKey) {
            return Sign(data.ToByteArray(), privKey);
        }

        /// <summary>
        /// Rebuilds the public point from the stored coordinates, reading them as unsigned integers
        /// so a leading zero byte written by ToByteArray is ignored.
        /// </summary>
        public static ECPoint GetPubKeyPoint(EccPublicKey pubKey, ECCurve curve) {
            var result = curve.CreatePoint(
                new Org.BouncyCastle.Math.BigInteger(1, pubKey.XQ.ToByteArray()),
                new Org.BouncyCastle.Math.BigInteger(1, pubKey.YQ.ToByteArray()));

            return result;
        }

        #endregion Core Support Primitives

        #region Signature Verification
        /// <summary>
        /// Succeeds only if the signature over csb.Bytes matches the key in its certificate and
        /// that certificate validates. On failure, certContext carries the reason.
        /// </summary>
        public static bool VerifyCertSignedBytes(CertSignedBytes csb, out CertContext certContext) {
            if (!VerifyCertifiedSig(csb.Bytes.ToByteArray(), csb.Sig, out certContext)) {
                return false;
            }
            // The null guard makes a missing context count as invalid instead of throwing.
            return certContext?.IsValid ?? false;
        }

        /// <summary>
        /// Checks the signature first, against the public key inside the attached certificate. Only
        /// if that holds is the certificate validated through VerifyCertificate and
        /// CertCache.Instance. A bad signature returns a fresh context with an error message and
        /// skips the certificate check.
        /// </summary>
        public static bool VerifyCertifiedSig(byte[] data, CertifiedSig sig, out CertContext certContext) {
            if (!VerifyCryptoSig(data, sig.CryptoSig, sig.SigCertificate.PublicKey)) {
                certContext = new CertContext();
                certContext.ErrorMessage = "Invalid signature in CertifiedSig";
                certContext.IsValid = false;
                return false;
            }
            return VerifyCertificate(sig.SigCertificate, out certContext);
        }

        /// <summary>
        /// Rejects a pair whose public key differs from the certificate's before running
        /// certificate validation. Equals compares the protobuf messages field by field.
        /// </summary>
        public static bool VerifyCertifiedKeyPair(CertifiedKeyPair ckp, out CertContext certContext) {
            certContext = new CertContext();
            if (!ckp.KeyPair.PublicKey.Equals(ckp.Certificate.PublicKey)) {
                certContext.IsValid = false;
                certContext.ErrorMessage =
                        "Certificate is not matching the KeyPair - " +
                        "Public Keys in KeyPair and its Certificate are not the same";
                return false;
            }

            certContext.Validate(ckp.Certificate, CertCache.Instance);
            return certContext.IsValid;
        }

        public static bool VerifyCertificate(Obvino.Proto.Crypto.Certificate cert, out CertContext certContext) {
            certContext = new CertContext();
            certContext.Validate(cert, CertCache.Instance);
            return certContext.IsValid;
        }

        /// <summary>
        /// Checks only the certifying signature over CertificateData, using the public key in the
        /// signer's certificate; the signer's own certificate is not validated here. A certificate
        /// without a CertifyingSig returns false.
        /// </summary>
        public static bool VerifyCertificateCryptoSig(Obvino.Proto.Crypto.Certificate cert) {
            if (cert.CertifyingSig == null) {
                return false;
            }

            return VerifyCryptoSig(
                    cert.CertificateData,
                    cert.CertifyingSig.CryptoSig,
                    cert.CertifyingSig.SigCertificate.PublicKey);
        }

        public static bool VerifyCryptoSig(Google.Protobuf.ByteString data, CryptoSig sig, CryptoKey pubKey) {
            return VerifyCryptoSig(data.ToByteArray(), sig, pubKey);
        }

        /// <summary>
        /// Rebuilds the public point and curve from the CryptoKey, then recomputes the hash of data
        /// with the algorithm recorded in sig. If that differs from the stored hash it returns
        /// false at once; otherwise r and s are verified against the recomputed digest. The early
        /// comparison means altered data fails before any curve arithmetic.
        /// </summary>
        public static bool VerifyCryptoSig(byte[] data, CryptoSig sig, CryptoKey pubKey) {
            var ccPubKey = EccPublicKey.Create(pubKey);
            var curve = GetEccCurve(ccPubKey.EccCurve);
            var domain = new ECDomainParameters(curve.Curve, curve.G, curve.N, curve.H);
            var parameters =
                    new ECPublicKeyParameters(GetPubKeyPoint(ccPubKey, curve.Curve), domain);

            var verifier = new ECDsaSigner();
            verifier.Init(false, parameters);

            var ecDsaSignature = EcDsaSignature.Create(sig.SigBytes.ToByteArray());

            CryptoHash ch = GetHash(data, sig.SignedHash.HashAlgo);
            // ByteString.Equals compares contents, so this is a byte-for-byte comparison of the
            // two digests.
            if (!ch.HashBytes.Equals(sig.SignedHash.HashBytes)) {
                return false;
            }

            bool isValidSignature = verifier.VerifySignature(ch.HashBytes.ToByteArray(),
                    new BigInteger(1, ecDsaSignature.R.ToByteArray()),
                    new BigInteger(1, ecDsaSignature.S.ToByteArray()));
            return isValidSignature;
        }

        /// <summary>
        /// Works apart from the CryptoSig scheme: it hashes UTF-8 text with SHA-256 rather than
        /// SHA-3 and expects sig[0] = r and sig[1] = s. As an instance method, it needs a
        /// CryptoUtils object to call.
        /// </summary>
        public bool VerifyEcDsa(string text, BigInteger[] sig, ECPublicKeyParameters pubKey) {
            var dataBytes = DigestUtilities.CalculateDigest("SHA-256", System.Text.Encoding.UTF8.GetBytes(text));
            var verifier = new ECDsaSigner();
            verifier.Init(false, pubKey);
            return verifier.VerifySignature(dataBytes, sig[0], sig[1]);
        }

        /// <summary>
        /// Runs CertContext.Explain instead of Validate and returns the resulting IsValid; the
        /// context keeps whatever Explain recorded.
        /// </summary>
        public static bool ExplainCertificate(Obvino.Proto.Crypto.Certificate cert, out CertContext certContext) {
            certContext = new CertContext();
            certContext.Explain(cert);
            return certContext.IsValid;
        }

        #endregion Signature Verification

        #region Convenience API

        /// <summary>
        /// ByteString.CopyFrom copies the array, so later changes to data don't alter the stored
        /// bytes.
        /// </summary>
        public static SignedBytes SignBytes(byte[] data, CryptoKey privKey) {
            return new SignedBytes() { Sig = Sign(data, privKey), Bytes = ByteString.CopyFrom(data) };
        }

        /// <summary>
        /// Keeps the given ByteString as it is; ByteString is immutable, so no copy is needed.
        /// </summary>
        public static SignedBytes SignBytes(ByteString data, CryptoKey privKey) {
            return new SignedBytes() { Sig = Sign(data.ToByteArray(), privKey), Bytes = data };
        }

        public static CertifiedSig SignCertified(ByteString data, CryptoKey privKey, Obvino.Proto.Crypto.Certificate certificate) {
            return SignCertified(data.ToByteArray(), privKey, certificate);
        }

        /// <summary>
        /// Verifiers check this signature against certificate.PublicKey, so privKey must be the key
        /// that the certificate certifies, or VerifyCertifiedSig will fail.
        /// </summary>
        public static CertifiedSig SignCertified(byte[] data, CryptoKey privKey, Obvino.Proto.Crypto.Certificate certificate) {
            var result = new CertifiedSig();
            result.CryptoSig = Sign(data, privKey);
            result.SigCertificate = certificate;
            return result;
        }

        public static CertifiedSig SignCertified(byte[] data, CertifiedKeyPair certifiedKeyPair) {
            return SignCertified(data, certifiedKeyPair.KeyPair.PrivateKey, certifiedKeyPair.Certificate);
        }

        public static CertifiedSig SignCertified(ByteString data, CertifiedKeyPair certifiedKeyPair) {
            return SignCertified(data, certifiedKeyPair.KeyPair.PrivateKey, certifiedKeyPair.Certificate);
        }

        /// <summary>
        /// Fills csb.Sig in place by signing the bytes already on csb, so csb.Bytes must be set
        /// before this call.
        /// </summary>
        public static void SignCertified(CertSignedBytes csb, CertifiedKeyPair certifiedKeyPair) {
            var certifiedSig = SignCertified(csb.Bytes, certifiedKeyPair.KeyPair.PrivateKey, certifiedKeyPair.Certificate);
            csb.Sig = certifiedSig;
        }

        /// <summary>
        /// Serializes obj once and signs exactly those bytes, so the verifier checks the same
        /// serialization that is sent.
        /// </summary>
        public static CertSignedBytes SignCertified(ProtoBase obj, CertifiedKeyPair certifiedKeyPair) {
            var sb = new CertSignedBytes() { Bytes = obj.GetByteString() };
            var certifiedSig = SignCertified(sb.Bytes, certifiedKeyPair.KeyPair.PrivateKey, certifiedKeyPair.Certificate);
            sb.Sig = certifiedSig;
            return sb;
        }

        /// <summary>
        /// Serializes the configuration to JSON, wraps it in a StringObject, signs that with the
        /// certified key and returns the whole CertSignedBytes as Base64. VerifyObvinoConfiguration
        /// undoes these steps in reverse.
        /// </summary>
        public static string SignObvinoConfiguration(ObvinoConfiguration obvinoConfig, CertifiedKeyPair certifiedKeyPair) {
            var json = JsonSerializer.Serialize(obvinoConfig);
            return SignCertified(StringObject.CreateWithString(json), certifiedKeyPair).GetBase64String();
        }

        /// <summary>
        /// Checks, in order: the signature and certificate, the certificate's domain, the key role
        /// 'ca.domain_config.', and the domain inside the JSON. The first failure sets errorMessage
        /// and returns null; success returns the configuration with errorMessage null. When domain
        /// is an IPv4 address, both domain checks are skipped, but the signature and role checks
        /// still apply.
        /// </summary>
        public static ObvinoConfiguration VerifyObvinoConfiguration(string obvinoConfigBase64, string domain, out string errorMessage) {
            CertSignedBytes csb = CertSignedBytes.Create(obvinoConfigBase64);
            bool isDomainIpAddress = NetworkUtils.IsIpAddressV4(domain);

            CertContext certContext;
            if (!VerifyCertSignedBytes(csb, out certContext)) {
                errorMessage = "Invalid ObvinoConfiguration - cannot verify signature b/c of the following Error: " + (certContext?.ErrorMessage);
                return null;
            }

			// Verify the signing certificate's Domain matches the requested domain
			if (!isDomainIpAddress && ( certContext.Subjects.Domain != domain)) {
                errorMessage = $"Invalid ObvinoConfiguration - signing certificate has Domain = '{certContext.Subjects.Domain}' which is different from '{domain}'";
                return null;
            }
			
			// Verify key role is 'ca.domain_config.'
			if (certContext.LeafKeyRole != "ca.domain_config."){
				errorMessage = $"Invalid ObvinoConfiguration - signing certificate has LeafKeyRole = '{certContext.LeafKeyRole}' which is different from 'ca.domain_config.'";
				return null;
			}		
			
			// The JSON is parsed only after every certificate check has passed.
			string jsonObvinoConfig = StringObject.Create(csb.Bytes).Value;
            ObvinoConfiguration obvinoConfig = JsonSerializer.Deserialize<ObvinoConfiguration>(jsonObvinoConfig);
            
			// Verify ObvinoConfiguration.Domain matches the requested domain
			if (!isDomainIpAddress && ( obvinoConfig.Domain != domain)) {
                errorMessage = $"Invalid ObvinoConfiguration - ObvinoConfiguration has Domain = '{obvinoConfig.Domain}' which is different from '{domain}'";
                return null;
            }

            errorMessage = null;
            return obvinoConfig;
        }

        /// <summary>
        /// Encrypts with AES-256-GCM through EncryptWithAesGcm. The returned Bytes hold a
        /// serialized AesGcmBytes carrying the nonce, tag size, associated data and ciphertext, so
        /// DecryptWithAesGcm needs nothing but the key. A key of any length other than 32 bytes
        /// throws ApplicationException.
        /// </summary>
        public static SymEncryptedBytes SymEncrypt(byte[] data, CryptoKey symKey, byte[] associatedData = null) {
            byte[] rawKey = symKey.KeyBytes.ToByteArray();
            if (rawKey.Length != 32) {
                throw new ApplicationException($"Only support AES GCM 256 bit keys where key size is 32 bytes. Called with keySize={rawKey.Length} bytes");
            }

            var result = new SymEncryptedBytes {
                     EncryptionAlgo = EncryptionAlgo.AesGcm256,
                    Bytes = ByteString.CopyFrom(EncryptWithAesGcm(data, symKey.KeyBytes.ToByteArray(), associatedData))
                };

            return result;
        }

        public static SymEncryptedBytes SymEncrypt(ProtoBase data, CryptoKey symKey, ProtoBase associatedData = null) {
            // Both messages are serialized with GetByteArray. Null associated data stays null, and
            // EncryptWithAesGcm turns it into an empty array.
            return SymEncrypt(data.GetByteArray(), symKey, (associatedData != null) ? associatedData.GetByteArray() : null );
        }

        /// <summary>
        /// Wraps the string in a PaddedData with 0 to 49 'p' characters of padding
        /// (GetRandomInteger's upper bound is exclusive) before encrypting. SymDecryptPaddedString
        /// reads the string back out.
        /// </summary>
        public static SymEncryptedBytes SymEncryptPaddedString(string data, CryptoKey symKey, ProtoBase associatedData = null) {
            var padding = "".PadRight(GetRandomInteger(0, 50), 'p');
            return SymEncrypt(PaddedData.CreateWith(data, padding).GetByteArray(), symKey, (associatedData != null) ? associatedData.GetByteArray() : null );
        }

        /// <summary>
        /// Dispatches on the algorithm recorded with the data. AesGcm256 goes to DecryptWithAesGcm
        /// and None goes to DecryptWithKey with no associated data; Aes128 and every other value
        /// throw ApplicationException.
        /// </summary>
        public static byte[] SymDecrypt(SymEncryptedBytes data, CryptoKey symKey) {
            switch (data.EncryptionAlgo) {
                case EncryptionAlgo.None     : return DecryptWithKey( data.Bytes.ToByteArray(), symKey.KeyBytes.ToByteArray(), null );
                case EncryptionAlgo.Aes128     : throw new ApplicationException( "AesGcm128 is not supported" );
                case EncryptionAlgo.AesGcm256: return DecryptWithAesGcm( data, symKey);
            }

            throw new ApplicationException("Unsupported EncryptionAlgo");
        }

        public static byte[] SymDecrypt(string dataString, CryptoKey symKey) {
            return SymDecrypt(SymEncryptedBytes.Create(dataString), symKey);
        }

        public static string SymDecryptPaddedString(string dataString, CryptoKey symKey) {
            var cs = SymEncryptedBytes.Create(dataString);
            // Decrypts, parses the PaddedData wrapper and returns its AsString value.
            return PaddedData.Create(SymDecrypt(cs, symKey)).AsString;
        }

        /// <summary>
        /// Encrypts with AES-GCM under a new random nonce and a 128-bit tag, then serializes the
        /// associated data, nonce, tag size and ciphertext into AesGcmBytes. The associated data
        /// travels with the message and is authenticated, not encrypted. A 100-byte message gives
        /// 116 bytes of GCM output: the ciphertext followed by the 16-byte tag.
        /// </summary>
        public static byte[] EncryptWithAesGcm(byte[] messageToEncrypt, byte[] key, byte[] associatedData = null) {
            associatedData = associatedData ?? new byte[0];
            //Generate Nonce
            var nonce = GetRandomBytes(AES_GCM_MAC_SIZE_BYTES);

            // GCM needs a distinct nonce for every message under one key, which drawing a new
            // random nonce on each call provides.
            var cipher = new GcmBlockCipher(new AesEngine());
            var parameters = new AeadParameters(new KeyParameter(key), 128, nonce, associatedData);
            cipher.Init(true, parameters);

            byte[] encryptedMessage = new byte[cipher.GetOutputSize(messageToEncrypt.Length)];
            Int32 length = cipher.ProcessBytes(messageToEncrypt, 0, messageToEncrypt.Length, encryptedMessage, 0);
            // DoFinal writes the tag after the ciphertext; GetOutputSize sized the buffer to hold
            // both.
            cipher.DoFinal(encryptedMessage, length);

            var features = AesGcmBytes.CreateWith(associatedData, nonce, AES_GCM_MAC_SIZE_BYTES, encryptedMessage);
            return features.ToByteArray();
        }

        public static byte[] EncryptWithKey(byte[] messageToEncrypt, byte[] key, byte[] nonSecretPayload = null) {
            throw new ApplicationException($"This method is obsolete. Use EncryptWithAesGcm instead");
        }

        /// <summary>
        /// Parses the AesGcmBytes written by EncryptWithAesGcm and decrypts with the stored nonce,
        /// tag size and associated data. Empty bytes throw ArgumentException. A nonce under 12
        /// bytes, a key other than 16 or 32 bytes, or a tag under 16 bytes throws
        /// ApplicationException. A wrong key or altered data makes DoFinal throw
        /// InvalidCipherTextException when the tag check fails.
        /// </summary>
        public static byte[] DecryptWithAesGcm(SymEncryptedBytes data, CryptoKey symKey) {
            if (data?.Bytes == null || data.Bytes.Length == 0) {
                throw new ArgumentException("data.Bytes are required!", "data");
            }

            var protoFeatures = AesGcmBytes.Create(data.Bytes);
            int associatedDataSize = protoFeatures.AssociatedData?.Length ?? 0;

            // Missing fields become empty arrays, so the length checks below report them as too
            // short instead of failing on null.
            byte[] associatedData = protoFeatures.AssociatedData?.ToByteArray() ?? new byte[0];
            byte[] nonce = protoFeatures.Nonce?.ToByteArray() ?? new byte[0];
            if (nonce.Length < 12) {
                throw new ApplicationException($"Nonce is too short - {nonce.Length} bytes");
            }

            byte[] key = symKey.KeyBytes.ToByteArray();
            if (key.Length != 32 && key.Length != 16) {
                throw new ApplicationException($"Unsupported AES GCM key size - {key.Length} bytes");
            }

            if (protoFeatures.MacLength < 16) {
                throw new ApplicationException($"Mac is too short - {protoFeatures.MacLength} bytes");
            }

            GcmBlockCipher cipher = new GcmBlockCipher(new AesEngine());
            var cipherParams = new AeadParameters(
                    new KeyParameter(key), protoFeatures.MacLength * 8, nonce, associatedData);

            cipher.Init(false, cipherParams);
            byte[] cipherText = protoFeatures.BytesWithMac?.ToByteArray() ?? new byte[0];
            // On decryption, GetOutputSize excludes the tag: 116 input bytes give a 100-byte
            // buffer.
            var clearText = new byte[cipher.GetOutputSize(cipherText.Length)];
            int len = cipher.ProcessBytes(cipherText, 0, cipherText.Length, clearText, 0);
            len += cipher.DoFinal(clearText, len);

            return clearText;
        }

        /// <summary>
        /// Reads a layout in which the first associatedData.Length bytes are skipped, the next 16,
        /// read into tag, serve as the GCM nonce, and the rest is ciphertext followed by a 128-bit
        /// tag. A null associatedData skips nothing. Empty input throws ArgumentException.
        /// </summary>
        public static byte[] DecryptWithKey(byte[] encryptedMessage, byte[] key, byte[] associatedData) {
            if (encryptedMessage == null || encryptedMessage.Length == 0) {
                throw new ArgumentException("Encrypted Message Required!", "encryptedMessage");
            }

            int associatedDataSize = associatedData?.Length ?? 0;
            using (var cipherStream = new MemoryStream(encryptedMessage))
            using (var cipherReader = new BinaryReader(cipherStream)) {
                cipherReader.ReadBytes(associatedDataSize);
                byte[] tag = cipherReader.ReadBytes(AES_GCM_MAC_SIZE_BYTES); // 128 bits = 16 bytes

                var cipher = new GcmBlockCipher(new AesEngine());
                var parameters = new AeadParameters(new KeyParameter(key), 128, tag, associatedData);

                cipher.Init(false, parameters);
                // Takes everything after the skipped prefix and the 16 nonce bytes; GCM splits the
                // final 16 bytes off as the tag.
                var cipherText = cipherReader.ReadBytes(encryptedMessage.Length - associatedDataSize - tag.Length);
                var clearText = new byte[cipher.GetOutputSize(cipherText.Length)];
                int len = cipher.ProcessBytes(cipherText, 0, cipherText.Length, clearText, 0);
                len += cipher.DoFinal(clearText, len);
                return clearText;
            }
        }

        /// <summary>
        /// Encrypts under a key derived from the password and a new 64-byte random salt (88 Base64
        /// characters). The salt and KDF type are stored beside the ciphertext so PasswordDecrypt
        /// can derive the same key. A new salt on each call gives a new key on each call, even for
        /// the same password.
        /// </summary>
        public static PasswordEncryptedBytes PasswordEncrypt(byte[] data, string password, ProtoBase associatedData = null) {
            var salt = GetRandomBytesToString(64);
            var key = DeriveAesKey(password, salt);

            var result = new PasswordEncryptedBytes() {
                    Salt = salt,
                    KdfType = KdfType.Argon2iV13,
                    KdfParams = string.Empty,
                    Bytes = SymEncrypt(data, key, (associatedData != null) ? associatedData.GetByteArray() : null)
                };
            
            return result;
        }

        /// <summary>
        /// Re-derives the key from the stored salt. A wrong password yields a different key, and
        /// the GCM tag check then throws InvalidCipherTextException.
        /// </summary>
        public static byte[] PasswordDecrypt(PasswordEncryptedBytes encData, string password) {
            var key = DeriveAesKey(password, encData.Salt);
            return SymDecrypt(encData.Bytes, key);
        }
        
        /// <summary>
        /// Serializes the whole TypedDataList and encrypts it; the Decrypt methods below parse it
        /// back and read its first item.
        /// </summary>
        public static PasswordEncryptedBytes PasswordEncryptTypedData(TypedDataList typedData, string password, ProtoBase associatedData = null) {
            return PasswordEncrypt(typedData.GetByteArray(), password, associatedData);
        }

        public static TypedDataList PasswordDecryptTypedData(PasswordEncryptedBytes encTypedData, string password) {
            return TypedDataList.Create(PasswordDecrypt(encTypedData, password));
        }

        public static PasswordEncryptedBytes PasswordEncryptCertifiedKeyPair(CertifiedKeyPair certifiedKeyPair, string password, ProtoBase associatedData = null) {
            var typedData = TypedDataList.Create(TypedData.Create(certifiedKeyPair));
            return PasswordEncryptTypedData(typedData, password, associatedData);
        }

        public static CertifiedKeyPair PasswordDecryptCertifiedKeyPair(PasswordEncryptedBytes encCertifiedKeyPair, string password) {
            // Reads only Items[0]; PasswordEncryptCertifiedKeyPair stores exactly one item in the
            // list.
            return TypedDataList.Create(PasswordDecrypt(encCertifiedKeyPair, password)).Items[0].AsCertifiedKeyPair;
        }

        public static PasswordEncryptedBytes PasswordEncryptCryptoKey(CryptoKey cryptoKey, string password, ProtoBase associatedData = null) {
            var typedData = TypedDataList.Create(TypedData.Create(cryptoKey));
            return PasswordEncryptTypedData(typedData, password, associatedData);
        }

        public static CryptoKey PasswordDecryptCryptoKey(PasswordEncryptedBytes encCryptoKey, string password) {
            // Reads only Items[0], matching the single item PasswordEncryptCryptoKey stores.
            return TypedDataList.Create(PasswordDecrypt(encCryptoKey, password)).Items[0].AsCryptoKey;
        }

        public static PasswordEncryptedBytes PasswordEncryptCryptoKeyPair(CryptoKeyPair keyPair, string password, ProtoBase associatedData = null) {
            var typedData = TypedDataList.Create(TypedData.Create(keyPair));
            return PasswordEncryptTypedData(typedData, password, associatedData);
        }

        public static CryptoKeyPair PasswordDecryptCryptoKeyPair(PasswordEncryptedBytes encCertifiedKeyPair, string password) {
            // Reads only Items[0], matching the single item PasswordEncryptCryptoKeyPair stores.
            return TypedDataList.Create(PasswordDecrypt(encCertifiedKeyPair, password)).Items[0].AsCryptoKeyPair;
        }
        
        /// <summary>
        /// Converts the CryptoKey into its curve form before encrypting.
        /// </summary>
        public static AsymEncryptedBytes EncryptAsym(byte[] data, CryptoKey receiverPubKey) {
            EccPublicKey ccPubKey = EccPublicKey.Create(receiverPubKey);
            return EncryptAsym(data, ccPubKey); 
        }

        /// <summary>
        /// ECIES-style encryption with IesEngine. A new ephemeral secp256r1 key pair agrees a
        /// shared secret with the receiver's key by ECDH, KDF2 with SHA-256 expands it into an
        /// AES-CBC key and an HMAC-SHA256 key, and the ciphertext carries the MAC. The ephemeral
        /// public key is returned with the ciphertext, and DecryptAsym needs it together with the
        /// receiver's private key. The receiver's key must also be on secp256r1 for the agreement
        /// to work.
        /// </summary>
        public static AsymEncryptedBytes EncryptAsym(byte[] data, EccPublicKey receiverPubKey) {
            var blockCipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new AesEngine()));
            var agree = new ECDHBasicAgreement();

            var digest = DigestUtilities.GetDigest("SHA256");
            var derivationFunction = new Kdf2BytesGenerator(digest);
            var mac = new HMac(digest);
            var cipher = new IesEngine(agree, derivationFunction, mac, blockCipher);

            // Derivation and encoding vectors, plus key sizes of 64 bits for the MAC key and 256
            // bits for the cipher key. DecryptAsym must use identical values, or decryption fails.
            byte[] d = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
            byte[] e = { 0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01 };
            var iesParamsVariable = new IesWithCipherParameters(d, e, 64, 256);

            EccKeyPair ourKeys = GetRandomAsymKeyPair();

            byte[] cipherText;
            try {
                ICipherParameters privParam = Extensions.AsBouncyPrivateKey(ourKeys.PrivateKey);
                ICipherParameters pubParam = Extensions.AsBouncyPublicKey(receiverPubKey);

                cipher.Init(true, privParam, pubParam, iesParamsVariable);
            } catch (Exception e1) {
                Console.WriteLine(e1.ToString());
            }

            // ProcessBlock encrypts the whole message in one call and appends the HMAC tag.
            cipherText = cipher.ProcessBlock(data, 0, data.Length);

            var result = new AsymEncryptedBytes() {
                Bytes = ByteString.CopyFrom(cipherText),
                PublicKey = CryptoKey.FromCanonicalKey(ourKeys.PublicKey)
            };

            return result;
        }

        /// <summary>
        /// Attaches the hash id of the receiver's key from GetPubKeyHashId, which lets the
        /// recipient tell which of its keys to decrypt with.
        /// </summary>
        public static AsymEncryptedBytesWithKeyId EncryptAsymWithKeyId(byte[] data, CryptoKey receiverPubKey) {
            EccPublicKey ccPubKey = EccPublicKey.Create(receiverPubKey);
            var asymEncrypted = EncryptAsym( data, ccPubKey);
            var pubKeyHashId = GetPubKeyHashId( receiverPubKey );
            var result = AsymEncryptedBytesWithKeyId.Create( asymEncrypted, pubKeyHashId );
            return ( result );
        }

        /// <summary>
        /// Self-check that converting a public key to EccPublicKey and back yields a CryptoKey with
        /// the same hash id. GetPubKeyHashId depends on this because it hashes the serialized
        /// message.
        /// </summary>
        public static bool Test_GetPubKeyHashId() {
            var v = CryptoKey.FromCanonicalKey( GetRandomAsymKeyPair().PublicKey );
            var t = CryptoKey.FromCanonicalKey( EccPublicKey.Create( v ) );
            var hash1 = GetPubKeyHashId( v );
            var hash2 = GetPubKeyHashId( t );
            var result = ( hash1 == hash2 );
            return ( result );
        }

        public static AsymEncryptedBytesWithKeyId EncryptAsymWithKeyId(byte[] data, EccPublicKey ccReceiverPubKey) {
            // Converts to CryptoKey first, because the hash id is computed over the CryptoKey
            // serialization.
            CryptoKey receiverPubKey = CryptoKey.FromCanonicalKey( ccReceiverPubKey );
            return EncryptAsymWithKeyId(data, receiverPubKey);
        }

        /// <summary>
        /// Wraps the message in TypedData, encrypts it to the receiver, then signs the encrypted
        /// bytes with the sender's certified key, so the signature covers the ciphertext rather
        /// than the plaintext.
        /// </summary>
        public static Envelope GetEnvelopeFromMessage(ProtoBase message, CryptoKey receiverPubKey, CertifiedKeyPair signingKey) {
            var result = new Envelope();
            var encMessage = EncryptAsymTyped(message, receiverPubKey);
            result.SecureData = CryptoUtils.SignCertified(encMessage, signingKey);
            return result;
        }

        public static AsymEncryptedBytes EncryptAsymTyped(ProtoBase obj, CryptoKey receiverPubKey) {
            return EncryptAsym(TypedData.Create(obj).GetByteArray(), receiverPubKey);
        }

        /// <summary>
        /// Treats csbBytes as a serialized AsymEncryptedBytes, decrypts it with the receiver's
        /// private key, unwraps the TypedData and parses its DataBytes as a Message.
        /// </summary>
        public static Message DecryptEnvelopeAsMessage(ByteString csbBytes, CryptoKey receiverPrivKey) {
            var innerCsb = AsymEncryptedBytes.Create(csbBytes);
            var decInner = DecryptAsym(innerCsb, receiverPrivKey);
            var typedDm = TypedData.Create(decInner);
            return Message.Create(typedDm.DataBytes);
        }

        public static byte[] DecryptAsym(AsymEncryptedBytes data, CryptoKey receiverPrivKey) {
            var ccKey = EccPrivateKey.Create(receiverPrivKey);
            return DecryptAsym(data, ccKey);
        }

        /// <summary>
        /// Mirrors EncryptAsym with the same cipher, KDF, MAC and IES parameters, initialised for
        /// decryption with the receiver's private key and the sender's ephemeral public key from
        /// data.PublicKey. A wrong key or altered bytes fail the MAC check with
        /// InvalidCipherTextException.
        /// </summary>
        public static byte[] DecryptAsym(AsymEncryptedBytes data, EccPrivateKey receiverPrivKey) {
            var blockCipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new AesEngine()));
            var agree = new ECDHBasicAgreement();

            var digest = DigestUtilities.GetDigest("SHA256");
            var derivationFunction = new Kdf2BytesGenerator(digest);
            var mac = new HMac(digest);
            var cipher = new IesEngine(agree, derivationFunction, mac, blockCipher);

            byte[] d = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
            byte[] e = { 0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01 };
            var iesParamsVariable = new IesWithCipherParameters(d, e, 64, 256);

            var privParam = Extensions.AsBouncyPrivateKey(receiverPrivKey);
            var pubParam = Extensions.AsBouncyPublicKey(data.PublicKey);

            cipher.Init(false, privParam, pubParam, iesParamsVariable);

            var clear = data.Bytes.ToByteArray();
            var cipherText = cipher.ProcessBlock(clear, 0, clear.Length);

            return cipherText;
        }

        /// <summary>
        /// Returns the decrypted bytes in a response model. Only InvalidCipherTextException, a
        /// failed tag check, becomes an error on the response; other exceptions propagate. On error
        /// Data exists, but Bytes is never assigned.
        /// </summary>
        public static HttpResponseModel<BytesResponse> TrySymDecrypt(SymEncryptedBytes data, CryptoKey symKey) {
            var response = new HttpResponseModel<BytesResponse>();
            response.Data = new BytesResponse();
            try {
                response.Data.Bytes = CryptoUtils.SymDecrypt(data, symKey);
            } catch (InvalidCipherTextException icte) {
                response.SetError("Error while calling SymDecrypt() - " + icte.Message);
            }
            return response;
        }

        /// <summary>
        /// Same as the overload above, after parsing the string into SymEncryptedBytes.
        /// </summary>
        public static HttpResponseModel<BytesResponse> TrySymDecrypt(string dataString, CryptoKey symKey) {
            var response = new HttpResponseModel<BytesResponse>();
            response.Data = new BytesResponse();
            try {
                response.Data.Bytes = CryptoUtils.SymDecrypt(dataString, symKey);
            } catch (InvalidCipherTextException icte) {
                response.SetError("Error while calling SymDecrypt() - " + icte.Message);
            }
            return response;
        }

        /// <summary>
        /// Same error handling as TrySymDecrypt, for padded strings.
        /// </summary>
        public static HttpResponseModel<StringResponse> TrySymDecryptPaddedString(string dataString, CryptoKey symKey) {
            var response = new HttpResponseModel<StringResponse>();
            response.Data = new StringResponse();
            try {
                response.Data.StringValue = CryptoUtils.SymDecryptPaddedString(dataString, symKey);
            } catch (InvalidCipherTextException icte) {
                response.SetError("Error while calling SymDecryptString() - " + icte.Message);
            }
            return response;
        }

        /// <summary>
        /// Creates a new secp256r1 key pair and a certificate for it, signed by the parent. subject
        /// is modified in place: its PublicKey is set to the new key before the certificate is
        /// built. The certifying signature covers CertificateData and carries parentCert, so
        /// verifiers check it against parentCert's public key.
        /// </summary>
        public static CertifiedKeyPair GetRandomCertifiedKeyPair(CryptoKey parentPriv, Obvino.Proto.Crypto.Certificate parentCert, CertifiedPublicKey subject) {
            var certifiedKeyPair = new CertifiedKeyPair();
            var randomKeyPair = GetRandomAsymCryptoKeyPair();
            certifiedKeyPair.KeyPair = randomKeyPair;

            subject.PublicKey = randomKeyPair.PublicKey;
            var certificate = Obvino.Proto.Crypto.Certificate.Create(subject);
            certifiedKeyPair.Certificate = certificate;
            certifiedKeyPair.Certificate.CertifyingSig = SignCertified(certificate.CertificateData, parentPriv, parentCert);
            return certifiedKeyPair;
        }

        /// <summary>
        /// NotBefore is set 10 minutes back, so the certificate is already valid on machines whose
        /// clocks run slightly behind. expiryDate is converted to UTC.
        /// </summary>
        public static CertifiedKeyPair GetRandomCertifiedKeyPair(CryptoKey parentPriv, Obvino.Proto.Crypto.Certificate parentCert,
                string subjectName,
                string subjectType,
                string keyRole,
                DateTime expiryDate) {
            var subject = new CertifiedPublicKey() {
                    SubjectName = subjectName,
                    SubjectType = subjectType,
                    KeyRole = keyRole,
                    PublicKey = null,
                    NotBefore = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.UtcNow.AddMinutes(-10)),
                    NotAfter = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(expiryDate.ToUniversalTime())
                };

            return GetRandomCertifiedKeyPair(parentPriv, parentCert, subject);
        }

        public static bool IsRootOfTrust(CertifiedKeyPair ckp) {
            return IsRootOfTrust(ckp.KeyPair.PublicKey);
        }

        /// <summary>
        /// True only when the key equals the fixed RootOfTrustPubKey from Certificate, compared as
        /// protobuf messages.
        /// </summary>
        public static bool IsRootOfTrust(CryptoKey key) {
            return key.Equals(Obvino.Proto.Crypto.Certificate.RootOfTrustPubKey);
        }

        /// <summary>
        /// Builds a request whose CertificateData is a TypedData wrapping the public key with its
        /// role, subject and expiry. It then signs that data with the matching private key, so
        /// whoever processes the request can check that the requester holds that key.
        /// </summary>
        public static CertificateSigningRequest CreateCertificateSigningRequest(
                CryptoKeyPair keyPair,
                string keyRole,
                string subjectName,
                string subjectType,
                DateTime expirationDate) {
            var publicKey =
                    CertifiedPublicKey.Create(keyPair.PublicKey, keyRole, subjectName, subjectType, expirationDate);
            var certSigningReq = new CertificateSigningRequest() {
                    CertificateData = TypedData.Create(publicKey).GetByteString()
                };

            certSigningReq.SelfSigningSig = CryptoUtils.Sign(certSigningReq.CertificateData, keyPair.PrivateKey);
            return certSigningReq;
        }

        /// <summary>
        /// Reads a password-encrypted key pair as bytes and a certificate as text, and pairs them
        /// without checking that they match; LoadAndVerifyCertifiedKeyPair adds that check. Returns
        /// null if either result is null. A wrong password throws from decryption instead.
        /// </summary>
        public static CertifiedKeyPair LoadCertifiedKeyPair(String keyPairFile, String keyPairPassword, String certFile) {
            var encKeyPair = PasswordEncryptedBytes.Create(System.IO.File.ReadAllBytes(keyPairFile));

            CryptoKeyPair keyPair = CryptoUtils.PasswordDecryptCryptoKeyPair(
                        encKeyPair,
                        keyPairPassword);
            
            Obvino.Proto.Crypto.Certificate cert = Obvino.Proto.Crypto.Certificate.Create(File.ReadAllText(certFile));
            
            if (keyPair != null && cert != null) {
                return CertifiedKeyPair.Create(keyPair, cert);
            }
            
            return null;
        }

        /// <summary>
        /// Throws ApplicationException with the validation message when the public keys differ or
        /// the certificate doesn't validate; otherwise returns the pair.
        /// </summary>
        public static CertifiedKeyPair LoadAndVerifyCertifiedKeyPair(String keyPairFile, String keyPairPassword, String certFile) {
            CertifiedKeyPair result = LoadCertifiedKeyPair(keyPairFile, keyPairPassword, certFile);
            CertContext certContext;

            if (!CryptoUtils.VerifyCertifiedKeyPair(result, out certContext)) {
                throw new ApplicationException("Error while loading CERTIFIED KEY PAIR / CERTIFICATE - '" + certContext.ErrorMessage + "'");
            }
            
            return result;
        }

        /// <summary>
        /// Returns the trimmed, lowercased text after '@' only when the name contains exactly one
        /// '@'. Names with no '@' or several return null.
        /// </summary>
        public static string GetDomain(string userName) {
            var t = userName.Split(new char[] { '@' });
            if (t.Length == 2) {
                return t[1].Trim().ToLower();
            }
            return null;
        }

        /// <summary>
        /// min is inclusive and max exclusive, following Random.Next; a max below min throws.
        /// </summary>
        public static int GetRandomInteger( int min, int max ) {
            var result = new SecureRandom().Next( min, max ) ;
            return ( result );
		}
        

        #endregion Convenience API
    }
}

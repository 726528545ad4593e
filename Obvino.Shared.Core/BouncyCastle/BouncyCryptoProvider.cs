/*
 * Holds an Ed25519 signing key pair and two EC key pairs on curve25519 that stand for a sender and
 * a receiver. GenerateKeys creates all of them and must run before the other instance methods.
 * EncryptBySender and DecryptByReceiver run IES over ECDH with SHA-256 KDF2, HMAC and Twofish-CBC.
 * The KdfXor pair does the same without a block cipher and masks the data directly with KDF
 * output. Since both sides' keys live in one object, a message decrypts only where the same pairs
 * are held. The ECDSA methods take keys from the caller, and StaticTest runs one fixed-parameter
 * IES round trip.
 */
using System.Text;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Agreement.Kdf;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.EC;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math.EC;
using Org.BouncyCastle.Utilities.Encoders;


namespace Obvino.Shared.Core.BouncyCastle
{
    public class BouncyCryptoProvider
    {
        /// <summary>
        /// Both pairs come from one generator on one curve, so ECDH with either private key and the
        /// other's public key gives the same shared secret.
        /// </summary>
        public AsymmetricCipherKeyPair senderKeyPair;
        public AsymmetricCipherKeyPair receiverKeyPair;
        /// <summary>
        /// These cipher objects are reused by every IES call, and IesEngine.Init rekeys them each
        /// time, so calls on one instance must not overlap.
        /// </summary>
        public BufferedBlockCipher senderCipher;
        public BufferedBlockCipher receiverCipher;
        public AsymmetricCipherKeyPair signingKeyPair;
        /// <summary>
        /// Pass this to Verify to check signatures made by Sign.
        /// </summary>
        public Ed25519PublicKeyParameters publicKey;
        private Ed25519PrivateKeyParameters privateKey;

        /// <summary>
        /// Each call replaces every key, so earlier ciphertexts and signatures no longer decrypt or
        /// verify against this instance.
        /// </summary>
        public void GenerateKeys()
        {

            SecureRandom random = new SecureRandom();
            Ed25519KeyPairGenerator ed25519KeyPairGenerator = new Ed25519KeyPairGenerator();
            ed25519KeyPairGenerator.Init(new Ed25519KeyGenerationParameters(random));
            var ed25519KeyPair = ed25519KeyPairGenerator.GenerateKeyPair();
            privateKey = (Ed25519PrivateKeyParameters)ed25519KeyPair.Private;
            publicKey = (Ed25519PublicKeyParameters)ed25519KeyPair.Public;

            SecureRandom random2 = new SecureRandom();
            // The domain parameters, seed included, come from BouncyCastle's named-curve table.
            var ecp = CustomNamedCurves.GetByName("curve25519");
            ECDomainParameters dom_params = new ECDomainParameters(ecp.Curve, ecp.G, ecp.N, ecp.H, ecp.GetSeed());
            ECKeyPairGenerator ecKeyPairGenerator = new ECKeyPairGenerator();
            ecKeyPairGenerator.Init(new ECKeyGenerationParameters(dom_params, random2));
            senderKeyPair = ecKeyPairGenerator.GenerateKeyPair();
            // Two calls on the same generator give two independent pairs on the same domain.
            receiverKeyPair = ecKeyPairGenerator.GenerateKeyPair();

            //Sender
            senderCipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new TwofishEngine()));
            //Receiver
            receiverCipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new TwofishEngine()));

        }

        /// <summary>
        /// Encrypts with the sender private key and receiver public key; DecryptByReceiver reverses
        /// it with the mirror pair. Both sides must use the same e, MAC size 64 and cipher key
        /// size 128, or the MAC check fails on decrypt; d travels in the first 8 bytes.
        /// </summary>
        public byte[] EncryptBySender(string text)
        {
            byte[] plainText = System.Text.Encoding.UTF8.GetBytes(text);
            ECDHBasicAgreement agreementSender = new ECDHBasicAgreement();
            IDigest digest1 = DigestUtilities.GetDigest("SHA256");
            Kdf2BytesGenerator baseKdfSender = new Kdf2BytesGenerator(digest1);
            HMac mac1 = new HMac(digest1);
            // Passing a block cipher makes IesEngine use Twofish-CBC rather than a plain KDF mask.
            IesEngine senderEngine = new IesEngine(agreementSender, baseKdfSender, mac1, senderCipher);
            // A random derivation value per message gives each message its own cipher and MAC
            // keys; it travels in front of the ciphertext.
            byte[] d = SecureRandom.GetNextBytes(new SecureRandom(), 8);
            byte[] e = new byte[] { 0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01 };
            // KDF2 over the ECDH secret and d yields 16 bytes of cipher key followed by 8 bytes of
            // MAC key.
            IesWithCipherParameters p = new IesWithCipherParameters(d, e, 64, 128);
            senderEngine.Init(true, senderKeyPair.Private, receiverKeyPair.Public, p);
            // Layout: 8 bytes of d, then the Twofish ciphertext padded to a 16-byte multiple, then
            // a 32-byte HMAC-SHA256 tag. Example: a 5-byte text gives 8 + 16 + 32 = 56 bytes.
            return d.Concat(senderEngine.ProcessBlock(plainText, 0, plainText.Length)).ToArray();
        }

        public string DecryptByReceiver(byte[] ciphertext)
        {
            ECDHBasicAgreement agreementReceiver = new ECDHBasicAgreement();
            IDigest digest2 = DigestUtilities.GetDigest("SHA256");
            Kdf2BytesGenerator baseKdfReceiver = new Kdf2BytesGenerator(digest2);
            HMac mac2 = new HMac(digest2);
            IesEngine receiverEngine = new IesEngine(agreementReceiver, baseKdfReceiver, mac2, receiverCipher);
            // The input must hold the 8-byte prefix plus the engine output written by
            // EncryptBySender.
            byte[] d = ciphertext.Take(8).ToArray();
            byte[] e = new byte[] { 0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01 };
            IesWithCipherParameters p = new IesWithCipherParameters(d, e, 64, 128);
            // The receiver's private key with the sender's public key gives the same ECDH secret
            // as the encrypting side.
            receiverEngine.Init(false, receiverKeyPair.Private, senderKeyPair.Public, p);
            // If the tag does not match, ProcessBlock throws InvalidCipherTextException instead of
            // returning text.
            byte[] decipheredText = receiverEngine.ProcessBlock(ciphertext, 8, ciphertext.Length - 8);
            return System.Text.Encoding.UTF8.GetString(decipheredText);
        }


        /// <summary>
        /// With no block cipher, IesEngine XORs the plaintext with KDF output as long as the text,
        /// and the 8 MAC key bytes follow. Output is 8 bytes of d, then the masked text, then a
        /// 32-byte tag. A 5-byte text gives 45 bytes.
        /// </summary>
        public byte[] EncryptBySenderKdfXor(string text)
        {
            byte[] plainText = System.Text.Encoding.UTF8.GetBytes(text);
            ECDHBasicAgreement agreementSender = new ECDHBasicAgreement();
            IDigest digest1 = DigestUtilities.GetDigest("SHA256");
            Kdf2BytesGenerator baseKdfSender = new Kdf2BytesGenerator(digest1);
            HMac mac1 = new HMac(digest1);
            IesEngine senderEngine = new IesEngine(agreementSender, baseKdfSender, mac1);
            // As in EncryptBySender, a random derivation value per message gives each message its
            // own mask.
            byte[] d = SecureRandom.GetNextBytes(new SecureRandom(), 8);
            byte[] e = new byte[] { 0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01 };
            // Only a MAC key size is given, because here the cipher key length follows the
            // plaintext length.
            IesParameters p = new IesParameters(d, e, 64);
            senderEngine.Init(true, senderKeyPair.Private, receiverKeyPair.Public, p);
            return d.Concat(senderEngine.ProcessBlock(plainText, 0, plainText.Length)).ToArray();
        }

        public string DecryptByReceiverKdfXor(byte[] ciphertext)
        {
            ECDHBasicAgreement agreementReceiver = new ECDHBasicAgreement();
            IDigest digest2 = DigestUtilities.GetDigest("SHA256");
            Kdf2BytesGenerator baseKdfReceiver = new Kdf2BytesGenerator(digest2);
            HMac mac2 = new HMac(digest2);
            IesEngine receiverEngine = new IesEngine(agreementReceiver, baseKdfReceiver, mac2);
            byte[] d = ciphertext.Take(8).ToArray();
            byte[] e = new byte[] { 0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01 };
            IesParameters p = new IesParameters(d, e, 64);
            // Uses the same key pairing as DecryptByReceiver; only the absence of a block cipher
            // differs, so this reads only EncryptBySenderKdfXor output.
            receiverEngine.Init(false, receiverKeyPair.Private, senderKeyPair.Public, p);
            byte[] decipheredText = receiverEngine.ProcessBlock(ciphertext, 8, ciphertext.Length - 8);
            return System.Text.Encoding.UTF8.GetString(decipheredText);
        }

        /// <summary>
        /// Uses the private key set by GenerateKeys and returns a 64-byte Ed25519 signature over
        /// the UTF-8 bytes of the text. Ed25519 is deterministic, so the same text and key give the
        /// same signature.
        /// </summary>
        public byte[] Sign(string text)
        {
            byte[] message = System.Text.Encoding.UTF8.GetBytes(text);
            Ed25519Signer signer = new Ed25519Signer();
            signer.Init(true, privateKey);
            signer.BlockUpdate(message, 0, message.Length);
            return signer.GenerateSignature();
        }

        /// <summary>
        /// The text is encoded again as UTF-8, so it must match the signed string exactly; pubKey
        /// may come from any instance.
        /// </summary>
        public bool Verify(string text, Ed25519PublicKeyParameters pubKey, byte[] signature)
        {
            byte[] message = System.Text.Encoding.UTF8.GetBytes(text);
            Ed25519Signer verifier = new Ed25519Signer();
            verifier.Init(false, pubKey);
            verifier.BlockUpdate(message, 0, message.Length);
            return verifier.VerifySignature(signature);
        }
        
        /// <summary>
        /// Returns the two ECDSA values r and s over the SHA-256 hash of the text; VerifyEcDsa
        /// reads them as sig[0] and sig[1].
        /// </summary>
        public BigInteger[] SignEcDsa(string text, ECPrivateKeyParameters privKey)
        {
            // The signer receives the 32-byte SHA-256 hash, not the text itself.
            byte[] message = DigestUtilities.CalculateDigest("SHA-256", System.Text.Encoding.UTF8.GetBytes(text));
            ECDsaSigner signer = new ECDsaSigner();
            signer.Init(true, privKey);
            // The default ECDsaSigner picks a fresh random nonce, so each call gives a different
            // pair for the same text.
            return signer.GenerateSignature(message);
        }

        /// <summary>
        /// sig must hold at least two elements, and any beyond the second are ignored.
        /// </summary>
        public bool VerifyEcDsa(string text, BigInteger[] sig, ECPublicKeyParameters pubKey)
        {
            byte[] message = DigestUtilities.CalculateDigest("SHA-256", System.Text.Encoding.UTF8.GetBytes(text));
            ECDsaSigner verifier = new ECDsaSigner();
            verifier.Init(false, pubKey);
            return verifier.VerifySignature(message, sig[0], sig[1]);
        }
        /// <summary>
        /// Builds fixed domain parameters and one fixed key pair, then runs an IES round trip with
        /// SHA-1 KDF2 and HMAC, no block cipher and a fixed d. The results stay local and nothing
        /// is returned, so only an exception thrown by ProcessBlock would show.
        /// </summary>
        public void StaticTest()
        {
            FpCurve curve = new FpCurve(
              new BigInteger("6277101735386680763835789423207666416083908700390324961279"), // q
              new BigInteger("fffffffffffffffffffffffffffffffefffffffffffffffc", 16), // a
              new BigInteger("64210519e59c80e70fa7e9ab72243049feb8deecc146b9b1", 16));// b
            ECDomainParameters ecSpec = new ECDomainParameters(
                    curve,
                    curve.DecodePoint(Hex.Decode("03188da80eb03090f67cbf20eb43a18800f4ff0afd82ff1012")), // G
                    new BigInteger("6277101735386680763835789423176059013767194773182842284081")); // n

            // Generate private key
            ECPrivateKeyParameters aPriv =
                    new ECPrivateKeyParameters(
                            "ECDH",
                            new BigInteger("651056770906015076056810763456358567190100156695615665659"), // d
                            ecSpec);

            // Generate public key
            ECPublicKeyParameters aPub =    
                    new ECPublicKeyParameters(
                            "ECDH",
                            curve.DecodePoint(Hex.Decode("0262b12d60690cdcf330babab6e69763b471f994dd702d16a5")), // Q
                            ecSpec);
            // The same pair serves as sender and receiver, so both sides multiply the one public
            // point by the one private value.
            AsymmetricCipherKeyPair senderKeyPair = new AsymmetricCipherKeyPair(aPub, aPriv);
            AsymmetricCipherKeyPair receiverKeyPair = new AsymmetricCipherKeyPair(aPub, aPriv);

            IesEngine sender = new IesEngine(
                    new ECDHBasicAgreement(),
                    new Kdf2BytesGenerator(
                            new Sha1Digest()),
                    new HMac(new Sha1Digest()));

            IesEngine receiver = new IesEngine(
               new ECDHBasicAgreement(),
               new Kdf2BytesGenerator(
                       new Sha1Digest()),
               new HMac(new Sha1Digest()));

            byte[] d = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
            byte[] e = new byte[] { 0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01 };
            IesParameters p = new IesParameters(d, e, 64);
            sender.Init(true, senderKeyPair.Private, receiverKeyPair.Public, p);
            receiver.Init(false, receiverKeyPair.Private, senderKeyPair.Public, p);

            byte[] message = Hex.Decode("1234567890abcdef");

            // An 8-byte message gives 8 masked bytes plus a 20-byte HMAC-SHA1 tag, 28 bytes in
            // all.
            byte[] enc = sender.ProcessBlock(message, 0, message.Length);
            // Decrypting with the same parameters gives back the original 8 message bytes.
            byte[] dec = receiver.ProcessBlock(enc, 0, enc.Length);
        }

        public static void TestRsaObjects()
        {
           
           
        }


    }
}

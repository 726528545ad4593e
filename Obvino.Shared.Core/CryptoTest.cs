/*
 * Runs two crypto self-tests. One derives 128 bytes with Argon2i from fixed inputs and returns
 * them as hex. The other runs a BouncyCryptoProvider through key generation, an encrypt/decrypt
 * round trip, signing and verification.
 */
using Konscious.Security.Cryptography;
using Org.BouncyCastle.Utilities.Encoders;
using Obvino.Shared.Core.BouncyCastle;
using Obvino.Shared.Core;
using System;
using System.Text;

namespace Obvino.Shared.Core
{
    public static class CryptoTest
    {
        public static string TestArgon2()
        {
            var key = Hex.Decode("468d898779");        /* Optional */
            var salt = Hex.Decode("123456"); /* Required */
            var ad = Hex.Decode("7890abcd");        /* Optional */
            // Because the key, salt, associated data and cost settings are all fixed, each call
            // should yield the same hex string.
            var a2 = new Argon2i(key)
            {
                DegreeOfParallelism = 2,
                MemorySize = 8192,
                Iterations = 40,     /* 40 iterations */
                Salt = salt,
                AssociatedData = ad
            };

            return Org.BouncyCastle.Utilities.Encoders.Hex.ToHexString(a2.GetBytes(128));
        }

        public static void BouncyCastleTest()
        {
            var cryptoElem = new BouncyCryptoProvider();
            // Runs before every encrypt and sign call below, which use the generated keys.
            cryptoElem.GenerateKeys();
            byte[] encMessage = cryptoElem.EncryptBySender("Hey this is the first ECIES-encrypted message from Dana");
            // The decrypted result is discarded, so a failure shows only if the call throws.
            cryptoElem.DecryptByReceiver(encMessage);

            byte[] signature = cryptoElem.Sign("hello");
            Convert.ToBase64String(signature);

            Convert.ToBase64String(cryptoElem.Sign("hello"));
            // The verification result is also ignored.
            cryptoElem.Verify("hello", cryptoElem.publicKey, signature);
        }

    }
}

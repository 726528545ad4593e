/*
 * Converts the project's key messages into BouncyCastle parameter objects for EC and ML-KEM use,
 * and byte strings into BouncyCastle integers. The CryptoKey overloads first build a canonical
 * EccPublicKey or EccPrivateKey, then call the matching overload, which looks up the named curve
 * and builds its domain parameters.
 */
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Obvino.Common.Proto.Crypto;
using Google.Protobuf;
using Obvino.Common.Proto.CanonicalCrypto;
using Org.BouncyCastle.Math;
using Obvino.Common.Crypto;


namespace Obvino.Shared.Core
{
    // ================= Extensions =========================
    public static class Extensions
    {
        public static ICipherParameters AsBouncyEcPublicKeyParams(this CryptoKey pubKey)
        {
            var canon = EccPublicKey.Create(pubKey);
            return canon.AsBouncyEcPublicKeyParams();
        }

        public static ICipherParameters AsBouncyEcPublicKeyParams(this EccPublicKey pubKey)
        {
            X9ECParameters ecP = CryptoUtils.GetEccCurve(pubKey.EccCurve);
            // Domain parameters come straight from the named curve: the curve itself, base point
            // G, order N and cofactor H.
            ECDomainParameters ecSpec = new ECDomainParameters(ecP.Curve, ecP.G, ecP.N, ecP.H);
            return new ECPublicKeyParameters(CryptoUtils.GetPubKeyPoint(pubKey, ecP.Curve), ecSpec);
        }

        public static ICipherParameters AsBouncyEcPrivateKeyParams(this CryptoKey privKey)
        {
            var canon = EccPrivateKey.Create(privKey);
            return canon.AsBouncyEcPrivateKeyParams();
        }

        public static ICipherParameters AsBouncyEcPrivateKeyParams(this EccPrivateKey privKey)
        {
            X9ECParameters ecP = CryptoUtils.GetEccCurve(privKey.EccCurve);
            ECDomainParameters ecSpec = new ECDomainParameters(ecP.Curve, ecP.G, ecP.N, ecP.H);
            return new ECPrivateKeyParameters(privKey.D.AsBouncyBigInteger(), ecSpec);
        }

        public static ICipherParameters AsBouncyMlKemPublicKeyParams(this CryptoKey pubKey)
        {
            // The parameter set is fixed at ML-KEM-768 for both the public and the private
            // conversion.
            return MLKemPublicKeyParameters.FromEncoding(MLKemParameters.ml_kem_768, pubKey.AsKeyOf(KeyAlgo.MlKem768, KeyType.Public).ToByteArray());
        }

        public static ICipherParameters AsBouncyMlKemPrivateKeyParams(this CryptoKey privKey)
        {
            return MLKemPrivateKeyParameters.FromEncoding(MLKemParameters.ml_kem_768, privKey.AsKeyOf(KeyAlgo.MlKem768, KeyType.Private).ToByteArray());
        }

        public static BigInteger AsBouncyBigInteger(this ByteString byteString)
        {
            // BouncyCastle reads the bytes as a big-endian two's-complement number, so {0x01,
            // 0x00} gives 256 and a leading byte of 0x80 or more gives a negative value.
            return new BigInteger(byteString.ToByteArray());

        }
    }
}

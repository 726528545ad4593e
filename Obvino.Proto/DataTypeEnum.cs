/*
 * Builds the reflection descriptor that registers the DataType enum with Protocol Buffers, and
 * declares that enum. The static constructor decodes a fixed serialized descriptor, links it to
 * the Timestamp descriptor it depends on, and binds the CLR DataType type to it. The PaddedData
 * and StringObject descriptor classes list this Descriptor as a dependency, so reading it from
 * them builds it first.
 */
using Google.Protobuf.Reflection;
using pbr = global::Google.Protobuf.Reflection;

namespace Obvino.Proto
{
  /// <summary>Holder for reflection information generated from Protofiles/DataTypeEnum.proto</summary>
  public static class DataTypeEnumReflection
  {
    /// <summary>File descriptor for Protofiles/DataTypeEnum.proto</summary>
    public static FileDescriptor Descriptor
    {
      get { return descriptor; }
    }

    #region Static

    /// <summary>
    /// Set once by the static constructor before any access to Descriptor can return it.
    /// </summary>
    private static FileDescriptor descriptor;

    static DataTypeEnumReflection()
    {
      byte[] descriptorData =
          System.Convert.FromBase64String(
              string.Concat(
                "Ch1Qcm90b0ZpbGVzL0RhdGFUeXBlRW51bS5wcm90bxIJcXJpZHByb3RvGh9n",
                              "b29nbGUvcHJvdG9idWYvdGltZXN0YW1wLnByb3RvKrcCCghEYXRhVHlwZRIZ",
                              "ChVEQVRBX1RZUEVfVU5TUEVDSUZJRUQQABIiCh5EQVRBX1RZUEVfQ0VSVElG",
                              "SUVEX1BVQkxJQ19LRVkQARImCiJEQVRBX1RZUEVfTk9OX0NFUlRJRklFRF9Q",
                              "VUJMSUNfS0VZEAISGAoUREFUQV9UWVBFX0NSWVBUT19LRVkQAxIdChlEQVRB",
                              "X1RZUEVfQ1JZUFRPX0tFWV9QQUlSEAQSIAocREFUQV9UWVBFX0NFUlRJRklF",
                              "RF9LRVlfUEFJUhAFEhkKFURBVEFfVFlQRV9DUllQVE9fSEFTSBAGEhYKEURB",
                              "VEFfVFlQRV9NRVNTQUdFEOkHEhsKFkRBVEFfVFlQRV9FTkNfRU5WRUxPUEUQ",
                              "6gcSGQoUREFUQV9UWVBFX0VOQ19IRUFERVIQ6wdCDaoCClFyaWQuUHJvdG9i",
                              "BnByb3RvMw=="));
      // DataType is registered as this descriptor's single top-level enum, with no message types
      // alongside it.
      descriptor = FileDescriptor.FromGeneratedCode(descriptorData,
          new FileDescriptor[] { Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, },
          new GeneratedClrTypeInfo(new[] { typeof(global::Obvino.Proto.DataType), }, null, null));
    }

    #endregion
  }

  #region Enums

  /// <summary>
  /// Member values are what goes on the wire, so renumbering one changes how stored or sent data
  /// decodes; they run 1 to 6 and then jump to 1001 to 1003.
  /// </summary>
  public enum DataType
  {
    /// <summary>
    /// Zero is the default, so an unset DataType field reads as Unspecified.
    /// </summary>
    [pbr::OriginalName("DATA_TYPE_UNSPECIFIED")] Unspecified = 0,
    [pbr::OriginalName("DATA_TYPE_CERTIFIED_PUBLIC_KEY")] CertifiedPublicKey = 1,
    [pbr::OriginalName("DATA_TYPE_NON_CERTIFIED_PUBLIC_KEY")] NonCertifiedPublicKey = 2,
    [pbr::OriginalName("DATA_TYPE_CRYPTO_KEY")] CryptoKey = 3,
    [pbr::OriginalName("DATA_TYPE_CRYPTO_KEY_PAIR")] CryptoKeyPair = 4,
    [pbr::OriginalName("DATA_TYPE_CERTIFIED_KEY_PAIR")] CertifiedKeyPair = 5,
    [pbr::OriginalName("DATA_TYPE_CRYPTO_HASH")] CryptoHash = 6,
    [pbr::OriginalName("DATA_TYPE_MESSAGE")] Message = 1001,
    [pbr::OriginalName("DATA_TYPE_ENC_ENVELOPE")] EncEnvelope = 1002,
    [pbr::OriginalName("DATA_TYPE_ENC_HEADER")] EncHeader = 1003,
  }

  #endregion
}

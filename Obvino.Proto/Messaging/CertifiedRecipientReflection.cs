/*
 * Builds the protobuf file descriptor for the CertifiedRecipient message once, in a static
 * constructor, so reflection and parsing can look up its fields. The descriptor is decoded from
 * embedded base64 bytes, linked against the descriptors of the timestamp, crypto and
 * messaging-enum files it depends on, and exposed through a read-only property.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Obvino.Proto.Messaging {

  /// <summary>Holder for reflection information generated from Obvino.Proto/ProtoFiles/Messaging/CertifiedRecipient.proto</summary>
  public static class CertifiedRecipientReflection {

    #region Descriptor
    /// <summary>
    /// Assigned only by the static constructor, which the runtime runs before the first read of
    /// Descriptor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;
    public static pbr::FileDescriptor Descriptor => descriptor;
    static CertifiedRecipientReflection() {
      // Decoding yields the serialized descriptor bytes; a malformed string would throw during
      // type initialization, making the class unusable.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CjhRcmlkLlByb3RvL1Byb3RvRmlsZXMvTWVzc2FnaW5nL0NlcnRpZmllZFJl",
            "Y2lwaWVudC5wcm90bxIJcXJpZHByb3RvGh9nb29nbGUvcHJvdG9idWYvdGlt",
            "ZXN0YW1wLnByb3RvGjVRcmlkLkNvbW1vbi5Qcm90by9Qcm90b0ZpbGVzL0Ny",
            "eXB0by9TaWduZWRCeXRlcy5wcm90bxo5UXJpZC5Db21tb24uUHJvdG8vUHJv",
            "dG9GaWxlcy9DcnlwdG8vQ2VydFNpZ25lZEJ5dGVzLnByb3RvGjtRcmlkLkNv",
            "bW1vbi5Qcm90by9Qcm90b0ZpbGVzL0NyeXB0by9TeW1FbmNyeXB0ZWRCeXRl",
            "cy5wcm90bxo8UXJpZC5Db21tb24uUHJvdG8vUHJvdG9GaWxlcy9DcnlwdG8v",
            "QXN5bUVuY3J5cHRlZEJ5dGVzLnByb3RvGitRcmlkLlByb3RvL1Byb3RvRmls",
            "ZXMvTWVzc2FnaW5nL0VudW1zLnByb3RvIqUCChJDZXJ0aWZpZWRSZWNpcGll",
            "bnQSFgoOY2VydGlmaWNhdGVfaWQYASABKAkSOwoQY2VydGlmaWNhdGVfdHlw",
            "ZRgCIAEoDjIhLnFyaWRwcm90by5DZXJ0aWZpZWRSZWNpcGllbnRUeXBlEg4K",
            "BnNlbmRlchgDIAEoCRI5ChNlbmNyeXB0ZWRfcmVjaXBpZW50GAQgASgLMhwu",
            "cXJpZHByb3RvLlN5bUVuY3J5cHRlZEJ5dGVzEi4KCm5vdF9iZWZvcmUYBSAB",
            "KAsyGi5nb29nbGUucHJvdG9idWYuVGltZXN0YW1wEi0KCW5vdF9hZnRlchgG",
            "IAEoCzIaLmdvb2dsZS5wcm90b2J1Zi5UaW1lc3RhbXASEAoIYXBwX25hbWUY",
            "ByABKAlCF6oCFFFyaWQuUHJvdG8uTWVzc2FnaW5nYgZwcm90bzM="));
      // The dependency array lists the files whose types this descriptor references, such as
      // Timestamp and the encrypted-bytes messages, so they can be resolved. The seven property
      // names are matched to the message's fields in order, and the parser is attached for
      // reflection-based parsing.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Obvino.Common.Proto.Crypto.SignedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.CertSignedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.SymEncryptedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.AsymEncryptedBytesReflection.Descriptor, global::Obvino.Proto.Messaging.EnumsReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Obvino.Proto.Messaging.CertifiedRecipient), global::Obvino.Proto.Messaging.CertifiedRecipient.Parser, new[]{ "CertificateId", "CertificateType", "Sender", "EncryptedRecipient", "NotBefore", "NotAfter", "AppName" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code

/*
 * Builds, once per process in the static constructor, the protobuf file descriptor that
 * Body.Descriptor reads from. Message reflection and the JSON formatting used by Body.ToString
 * rely on it for Body's field names and types.
 */
using Google.Protobuf.Reflection;

namespace Obvino.Proto.Messaging;

public static class BodyReflection
{
  #region Descriptor
  public static FileDescriptor Descriptor { get { return descriptor; } }
  private static FileDescriptor descriptor;

  static BodyReflection() {
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "CipRcmlkLlByb3RvL1Byb3RvRmlsZXMvTWVzc2FnaW5nL0JvZHkucHJvdG8S",
      "CXFyaWRwcm90bxofZ29vZ2xlL3Byb3RvYnVmL3RpbWVzdGFtcC5wcm90bxo1",
          "UXJpZC5Db21tb24uUHJvdG8vUHJvdG9GaWxlcy9DcnlwdG8vU2lnbmVkQnl0",
      "ZXMucHJvdG8aOVFyaWQuQ29tbW9uLlByb3RvL1Byb3RvRmlsZXMvQ3J5cHRv",
          "L0NlcnRTaWduZWRCeXRlcy5wcm90bxo7UXJpZC5Db21tb24uUHJvdG8vUHJv",
      "dG9GaWxlcy9DcnlwdG8vU3ltRW5jcnlwdGVkQnl0ZXMucHJvdG8aPFFyaWQu",
          "Q29tbW9uLlByb3RvL1Byb3RvRmlsZXMvQ3J5cHRvL0FzeW1FbmNyeXB0ZWRC",
      "eXRlcy5wcm90byIzCgRCb2R5EhQKDGNvbnRlbnRfdHlwZRgBIAEoCRIVCg1j",
          "b250ZW50X2J5dGVzGAIgASgMQheqAhRRcmlkLlByb3RvLk1lc3NhZ2luZ2IG",
      "cHJvdG8z"));
    // Reading each dependency's static Descriptor property makes those reflection classes
    // initialise first. The registration ties Body's CLR type and Parser to the message
    // descriptor, and the property names must follow the field order content_type, content_bytes.
    descriptor = FileDescriptor.FromGeneratedCode(descriptorData,
        new FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Obvino.Common.Proto.Crypto.SignedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.CertSignedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.SymEncryptedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.AsymEncryptedBytesReflection.Descriptor, },
        new GeneratedClrTypeInfo(null, null, new GeneratedClrTypeInfo[] {
            new GeneratedClrTypeInfo(typeof(global::Obvino.Proto.Messaging.Body), global::Obvino.Proto.Messaging.Body.Parser, new[]{ "ContentType", "ContentBytes" }, null, null, null, null)
        }));
  }
  #endregion

}

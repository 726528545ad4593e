/*
 * Builds the protobuf reflection descriptor for the mailer response schema once per process and
 * exposes it through a static property. The static constructor decodes an embedded serialized
 * descriptor, links it to the timestamp and crypto descriptors it depends on, and binds the
 * MailerResponse type, its parser and properties.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Obvino.Proto.Mailer {

  /// <summary>Holder for reflection information generated from Obvino.Proto/ProtoFiles/Mailer/MailerResponse.proto</summary>
  public static partial class MailerResponseReflection {

    #region Descriptor
    /// <summary>File descriptor for Obvino.Proto/ProtoFiles/Mailer/MailerResponse.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only by the static constructor, so reads through Descriptor see it already built.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once before first access; if decoding or building throws, every later access raises
    /// TypeInitializationException.
    /// </summary>
    static MailerResponseReflection() {
      // Malformed base64 in the concatenated pieces would throw FormatException here.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CjFRcmlkLlByb3RvL1Byb3RvRmlsZXMvTWFpbGVyL01haWxlclJlc3BvbnNl",
            "LnByb3RvEglxcmlkcHJvdG8aH2dvb2dsZS9wcm90b2J1Zi90aW1lc3RhbXAu",
            "cHJvdG8aPFFyaWQuQ29tbW9uLlByb3RvL1Byb3RvRmlsZXMvQ3J5cHRvL0Fz",
            "eW1FbmNyeXB0ZWRCeXRlcy5wcm90bxo7UXJpZC5Db21tb24uUHJvdG8vUHJv",
            "dG9GaWxlcy9DcnlwdG8vU3ltRW5jcnlwdGVkQnl0ZXMucHJvdG8iMgoOTWFp",
            "bGVyUmVzcG9uc2USEgoKZXJyb3JfY29kZRgBIAEoBRIMCgRoaW50GAIgASgJ",
            "QhSqAhFRcmlkLlByb3RvLk1haWxlcmIGcHJvdG8z"));
      // Reading each dependency's Descriptor triggers its own initialization first; property names
      // are matched to message fields in declaration order.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Obvino.Common.Proto.Crypto.AsymEncryptedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.SymEncryptedBytesReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Obvino.Proto.Mailer.MailerResponse), global::Obvino.Proto.Mailer.MailerResponse.Parser, new[]{ "ErrorCode", "Hint" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion

/*
 * Supplies the protobuf reflection descriptor for the NewUserCertifyResponse message. The static
 * constructor decodes an embedded base64 descriptor and links it against the Timestamp,
 * CertifiedSig and EnclaveStatus file descriptors it depends on. It also binds the message type to
 * its parser and property names. Descriptor then returns that single shared instance.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
using Google.Protobuf.WellKnownTypes;
 //TimeStamp Datatype
using Obvino.Common.Proto.Crypto;

namespace Obvino.Proto.Enclave {

  /// <summary>Holder for reflection information generated from Obvino.Proto/ProtoFiles/Enclave/NewUserCertifyResponse.proto</summary>
  public static partial class NewUserCertifyResponseReflection {

    #region Descriptor
    /// <summary>File descriptor for Obvino.Proto/ProtoFiles/Enclave/NewUserCertifyResponse.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the descriptor built by the static constructor, which the runtime runs before this
      // first access.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor, so every caller shares one instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static NewUserCertifyResponseReflection() {
      // The concatenated chunks form one base64 string holding the serialized file descriptor;
      // decoding throws a FormatException if they stop forming valid base64.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CjpRcmlkLlByb3RvL1Byb3RvRmlsZXMvRW5jbGF2ZS9OZXdVc2VyQ2VydGlm",
            "eVJlc3BvbnNlLnByb3RvEglxcmlkcHJvdG8aH2dvb2dsZS9wcm90b2J1Zi90",
            "aW1lc3RhbXAucHJvdG8aNlFyaWQuQ29tbW9uLlByb3RvL1Byb3RvRmlsZXMv",
            "Q3J5cHRvL0NlcnRpZmllZFNpZy5wcm90bxoxUXJpZC5Qcm90by9Qcm90b0Zp",
            "bGVzL0VuY2xhdmUvRW5jbGF2ZVN0YXR1cy5wcm90byKTAQoWTmV3VXNlckNl",
            "cnRpZnlSZXNwb25zZRIwCg5lbmNsYXZlX3N0YXR1cxgBIAEoCzIYLnFyaWRw",
            "cm90by5FbmNsYXZlU3RhdHVzEhIKCmVycm9yX2NvZGUYAiABKAUSMwoTYWNj",
            "b3VudF9jZXJ0aWZpY2F0ZRgDIAEoCzIWLnFyaWRwcm90by5DZXJ0aWZpY2F0",
            "ZUIVqgISUXJpZC5Qcm90by5FbmNsYXZlYgZwcm90bzM="));
      // Dependency descriptors are passed in so the types this file references can be resolved.
      // The type info ties the message fields to the EnclaveStatus, ErrorCode and
      // AccountCertificate properties and supplies the parser used for deserialization.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Obvino.Common.Proto.Crypto.CertifiedSigReflection.Descriptor, global::Obvino.Proto.Enclave.EnclaveStatusReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Obvino.Proto.Enclave.NewUserCertifyResponse), global::Obvino.Proto.Enclave.NewUserCertifyResponse.Parser, new[]{ "EnclaveStatus", "ErrorCode", "AccountCertificate" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code

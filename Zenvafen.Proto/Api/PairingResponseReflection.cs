/*
 * Builds and exposes the protobuf file descriptor that lets the Google.Protobuf runtime reflect
 * over the PairingResponse message. The static constructor decodes an embedded serialized
 * descriptor and links it to the descriptors it depends on: Timestamp and several crypto message
 * files. It also registers the PairingResponse CLR type with its parser and four property names.
 * The Descriptor property only returns the stored result.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Zenvafen.Proto.Api {

  /// <summary>Holder for reflection information generated from Zenvafen.Proto/ProtoFiles/Api/PairingResponse.proto</summary>
  public static class PairingResponseReflection {
    #region Descriptor

    /// <summary>
    /// Assigned only by the static constructor, which the runtime runs before first use of the
    /// class, so Descriptor never returns it unset.
    /// </summary>
    private static pbr::FileDescriptor descriptor;
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }

    static PairingResponseReflection() {
      // The base64 pieces are joined, then decoded into the bytes of a serialized descriptor.
      byte[] descriptorData = global::System.Convert.FromBase64String(string.Concat(
        "Ci5RcnMuUHJvdG8vUHJvdG9GaWxlcy9BcGkvUGFpcmluZ1Jlc3BvbnNlLnBy",
        "b3RvEglxcmlkcHJvdG8aH2dvb2dsZS9wcm90b2J1Zi90aW1lc3RhbXAucHJv",
        "dG8aNVFyaWQuQ29tbW9uLlByb3RvL1Byb3RvRmlsZXMvQ3J5cHRvL1NpZ25l",
        "ZEJ5dGVzLnByb3RvGjlRcmlkLkNvbW1vbi5Qcm90by9Qcm90b0ZpbGVzL0Ny",
        "eXB0by9DZXJ0U2lnbmVkQnl0ZXMucHJvdG8aO1FyaWQuQ29tbW9uLlByb3Rv",
        "L1Byb3RvRmlsZXMvQ3J5cHRvL1N5bUVuY3J5cHRlZEJ5dGVzLnByb3RvGjxR",
        "cmlkLkNvbW1vbi5Qcm90by9Qcm90b0ZpbGVzL0NyeXB0by9Bc3ltRW5jcnlw",
        "dGVkQnl0ZXMucHJvdG8aM1FyaWQuQ29tbW9uLlByb3RvL1Byb3RvRmlsZXMv",
        "Q3J5cHRvL0NyeXB0b0tleS5wcm90byJpCg9QYWlyaW5nUmVzcG9uc2USJQoH",
        "cHViX2tleRgBIAEoCzIULnFyaWRwcm90by5DcnlwdG9LZXkSDgoGa2V5X2lk",
        "GAIgASgJEg4KBnN0YXR1cxgDIAEoCRIPCgdtZXNzYWdlGAQgASgJQhCqAg1R",
        "cnMuUHJvdG8uQXBpYgZwcm90bzM="));
      // Dependency descriptors must be passed so field types from those files resolve. Property
      // names must follow the message's field order, and the nulls mean no oneofs, enums,
      // extensions or nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Obvino.Common.Proto.Crypto.SignedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.CertSignedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.SymEncryptedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.AsymEncryptedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.CryptoKeyReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenvafen.Proto.Api.PairingResponse), global::Zenvafen.Proto.Api.PairingResponse.Parser, new[]{ "PubKey", "KeyId", "Status", "Message" }, null, null, null, null)
          }));
    }
    #endregion

  }

}

#endregion Designer generated code

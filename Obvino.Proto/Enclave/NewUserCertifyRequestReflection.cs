/*
 * Builds the protobuf file descriptor for the new-user certify request once, in the static
 * constructor, and exposes it through a read-only static property. It decodes an embedded
 * serialized descriptor and links it to four imported descriptors: Timestamp and three crypto
 * descriptors. It registers the NewUserCertifyRequest class, its parser and six property names so
 * protobuf reflection can map descriptor fields to CLR properties.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbt = global::Google.Protobuf.WellKnownTypes;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Obvino.Proto.Enclave {

  public static class NewUserCertifyRequestReflection {

    #region Descriptor
    /// <summary>File descriptor for Obvino.Proto/ProtoFiles/Enclave/NewUserCertifyRequest.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The static constructor has assigned the field before this getter can run, so callers never
      // see it unset.
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static NewUserCertifyRequestReflection() {
      // The Base64 literals are joined before decoding; splitting or reordering them changes the
      // bytes and breaks descriptor parsing.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CjlRcmlkLlByb3RvL1Byb3RvRmlsZXMvRW5jbGF2ZS9OZXdVc2VyQ2VydGlm",
            "eVJlcXVlc3QucHJvdG8SCXFyaWRwcm90bxofZ29vZ2xlL3Byb3RvYnVmL3Rp",
            "bWVzdGFtcC5wcm90bxpDUXJpZC5Db21tb24uUHJvdG8vUHJvdG9GaWxlcy9D",
            "cnlwdG8vQ2VydGlmaWNhdGVTaWduaW5nUmVxdWVzdC5wcm90bxo8UXJpZC5D",
            "b21tb24uUHJvdG8vUHJvdG9GaWxlcy9DcnlwdG8vQXN5bUVuY3J5cHRlZEJ5",
            "dGVzLnByb3RvGjpRcmlkLkNvbW1vbi5Qcm90by9Qcm90b0ZpbGVzL0NyeXB0",
            "by9EZXJpdmF0aW9uUGFyYW1zLnByb3RvIpYCChVOZXdVc2VyQ2VydGlmeVJl",
            "cXVlc3QSEAoIdXNlcm5hbWUYASABKAkSDQoFZW1haWwYAiABKAkSIwobdXNl",
            "cm5hbWVfcGFzc3dvcmRfaGFzaF9oYXNoGAMgASgMEjQKD3Bhc3N3b3JkX3Bh",
            "cmFtcxgEIAEoCzIbLnFyaWRwcm90by5EZXJpdmF0aW9uUGFyYW1zEjoKE2Vu",
            "Y3J5cHRlZF91c2VyX2RhdGEYBSABKAsyHS5xcmlkcHJvdG8uQXN5bUVuY3J5",
            "cHRlZEJ5dGVzEkUKF2FjY291bnRfY2VydGlmaWNhdGVfY3NyGAYgASgLMiQu",
            "cXJpZHByb3RvLkNlcnRpZmljYXRlU2lnbmluZ1JlcXVlc3RCFaoCElFyaWQu",
            "UHJvdG8uRW5jbGF2ZWIGcHJvdG8z"));
      // The imported descriptors must be supplied so referenced message types resolve. The
      // property names pair with the message's fields in declaration order. The nulls mean there
      // are no top-level enums or extensions, and no oneofs, nested enums, extensions or nested
      // types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { pbt::TimestampReflection.Descriptor, global::Obvino.Common.Proto.Crypto.CertificateSigningRequestReflection.Descriptor, global::Obvino.Common.Proto.Crypto.AsymEncryptedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.DerivationParamsReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Obvino.Proto.Enclave.NewUserCertifyRequest), global::Obvino.Proto.Enclave.NewUserCertifyRequest.Parser, new[]{ "Username", "Email", "UsernamePasswordHashHash", "PasswordParams", "EncryptedUserData", "AccountCertificateCsr" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code

/*
 * Builds, once per process, the protobuf file descriptor that describes the AccessControl message
 * and exposes it for reflection. The static constructor decodes an embedded base64 descriptor,
 * links it with the descriptors of the files it imports, and registers the AccessControl type and
 * its parser against it. Reading each dependency's Descriptor while building the array makes those
 * classes initialize first.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Obvino.Proto.Envelope1 {

  /// <summary>Holder for reflection information generated from Obvino.Proto/ProtoFiles/Envelope1/AccessControl.proto</summary>
  public static class AccessControlReflection {

    /// <summary>File descriptor for Obvino.Proto/ProtoFiles/Envelope1/AccessControl.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The static constructor has already run by the time this getter executes, so the value is
      // set; if construction threw, access raises TypeInitializationException instead.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor and shared by every caller afterwards.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The CLR runs this once, before the first use of any member of the class.
    /// </summary>
    static AccessControlReflection() {
      // The concatenated pieces form a single base64 string holding the serialized descriptor;
      // altering any piece corrupts the bytes parsed below.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CjNRcmlkLlByb3RvL1Byb3RvRmlsZXMvRW52ZWxvcGUxL0FjY2Vzc0NvbnRy",
            "b2wucHJvdG8SCXFyaWRwcm90bxofZ29vZ2xlL3Byb3RvYnVmL3RpbWVzdGFt",
            "cC5wcm90bxo1UXJpZC5Db21tb24uUHJvdG8vUHJvdG9GaWxlcy9DcnlwdG8v",
            "U2lnbmVkQnl0ZXMucHJvdG8aOVFyaWQuQ29tbW9uLlByb3RvL1Byb3RvRmls",
            "ZXMvQ3J5cHRvL0NlcnRTaWduZWRCeXRlcy5wcm90bxo7UXJpZC5Db21tb24u",
            "UHJvdG8vUHJvdG9GaWxlcy9DcnlwdG8vU3ltRW5jcnlwdGVkQnl0ZXMucHJv",
            "dG8aPFFyaWQuQ29tbW9uLlByb3RvL1Byb3RvRmlsZXMvQ3J5cHRvL0FzeW1F",
            "bmNyeXB0ZWRCeXRlcy5wcm90bxo0UXJpZC5Qcm90by9Qcm90b0ZpbGVzL0Vu",
            "dmVsb3BlMS9BY2Nlc3NMaXN0SXRlbS5wcm90bxoyUXJpZC5Qcm90by9Qcm90",
            "b0ZpbGVzL0VudmVsb3BlMS9FbmNyeXB0ZWRLZWsucHJvdG8i4gEKDUFjY2Vz",
            "c0NvbnRyb2wSOgoUYWNjZXNzX3NpZ25fa2V5X3BhaXIYASABKAsyHC5xcmlk",
            "cHJvdG8uU3ltRW5jcnlwdGVkQnl0ZXMSNQoPYWNjZXNzX3NpZ25fZGVrGAIg",
            "ASgLMhwucXJpZHByb3RvLlN5bUVuY3J5cHRlZEJ5dGVzEjEKEGFjY2Vzc19z",
            "aWduX2tla3MYAyADKAsyFy5xcmlkcHJvdG8uRW5jcnlwdGVkS2VrEisKC2Fj",
            "Y2Vzc19saXN0GAQgASgLMhYucXJpZHByb3RvLlNpZ25lZEJ5dGVzQheqAhRR",
            "cmlkLlByb3RvLkVudmVsb3BlMWIGcHJvdG8z"));
      // The dependency array must match the imports recorded in the bytes, and the property names
      // map the message's four fields, in field order, to its C# properties.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Obvino.Common.Proto.Crypto.SignedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.CertSignedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.SymEncryptedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.AsymEncryptedBytesReflection.Descriptor, global::Obvino.Proto.Envelope1.AccessListItemReflection.Descriptor, global::Obvino.Proto.Envelope1.EncryptedKekReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Obvino.Proto.Envelope1.AccessControl), global::Obvino.Proto.Envelope1.AccessControl.Parser, new[]{ "AccessSignKeyPair", "AccessSignDek", "AccessSignKeks", "AccessList" }, null, null, null, null)
          }));
    }
  }
}
#endregion

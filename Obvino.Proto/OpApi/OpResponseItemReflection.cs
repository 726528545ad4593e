/*
 * Builds the protobuf reflection descriptor for the OpResponseItem message and keeps it for later
 * lookups. It decodes an embedded serialized descriptor and links it to the descriptors of the
 * files it imports. It then binds the generated OpResponseItem class and its parser to ten
 * property names, in field order. The static constructor finishes before Descriptor can be read,
 * so every read sees the built value.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Obvino.Proto.OpApi {
  public static partial class OpResponseItemReflection {
    /// <summary>
    /// Declared nullable only for the compiler's flow analysis; the static constructor is the one
    /// place that assigns it.
    /// </summary>
    private static pbr::FileDescriptor? descriptor;

    public static pbr::FileDescriptor Descriptor {
      // The null-forgiving operator is sound because type initialization sets the field first; if
      // the constructor threw, this access raises TypeInitializationException instead of returning
      // null.
      get { return descriptor!; }
    }

    static OpResponseItemReflection() {
      // A malformed Base64 string would throw FormatException here, failing type initialization
      // for every later use of this class.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          "CjBRcmlkLlByb3RvL1Byb3RvRmlsZXMvT3BBcGkvT3BSZXNwb25zZUl0ZW0u" +
          "cHJvdG8SCXFyaWRwcm90bxofZ29vZ2xlL3Byb3RvYnVmL3RpbWVzdGFtcC5w" +
          "cm90bxo7UXJpZC5Db21tb24uUHJvdG8vUHJvdG9GaWxlcy9DcnlwdG8vU3lt" +
          "RW5jcnlwdGVkQnl0ZXMucHJvdG8aM1FyaWQuQ29tbW9uLlByb3RvL1Byb3Rv" +
          "RmlsZXMvQ3J5cHRvL0NyeXB0b0tleS5wcm90bxokUXJpZC5Qcm90by9Qcm90" +
          "b0ZpbGVzL09wQXBpL09wLnByb3RvGjpRcmlkLkNvbW1vbi5Qcm90by9Qcm90" +
          "b0ZpbGVzL0NyeXB0by9DZXJ0aWZpZWRLZXlQYWlyLnByb3RvGjJRcmlkLlBy" +
          "b3RvL1Byb3RvRmlsZXMvRW52ZWxvcGUxL0VuY3J5cHRlZEtlay5wcm90bxoz" +
          "UXJpZC5Qcm90by9Qcm90b0ZpbGVzL0VudmVsb3BlMS9BY2Nlc3NDb250cm9s" +
          "LnByb3RvIqMDCg5PcFJlc3BvbnNlSXRlbRINCgVpbmRleBgBIAEoBRIZCgJv" +
          "cBgCIAEoDjINLnFyaWRwcm90by5PcBIbChNpZGVudGl0eV9kYXRhX2J5dGVz" +
          "GAMgASgMEiEKGW5ld19hc3NvY2lhdGVkX2RhdGFfYnl0ZXMYBCABKAwSNQoP" +
          "bmV3X3BheWxvYWRfZGVrGAUgASgLMhwucXJpZHByb3RvLlN5bUVuY3J5cHRl" +
          "ZEJ5dGVzEjcKGW5ld191bndyYXBwZWRfcGF5bG9hZF9kZWsYBiABKAsyFC5x" +
          "cmlkcHJvdG8uQ3J5cHRvS2V5EjcKGW9sZF91bndyYXBwZWRfcGF5bG9hZF9k" +
          "ZWsYByABKAsyFC5xcmlkcHJvdG8uQ3J5cHRvS2V5EjEKEG5ld19wYXlsb2Fk" +
          "X2tla3MYCCADKAsyFy5xcmlkcHJvdG8uRW5jcnlwdGVkS2VrEjQKEm5ld19h" +
          "Y2Nlc3NfY29udHJvbBgJIAEoCzIYLnFyaWRwcm90by5BY2Nlc3NDb250cm9s" +
          "EhUKDWVycm9yX21lc3NhZ2UYCiABKAlCE6oCEFFyaWQuUHJvdG8uT3BBcGli" +
          "BnByb3RvMw==");
      // Reading each dependency's Descriptor runs that class's own static initialization first, so
      // imported message types are available to resolve. The four nulls after the property names
      // mean the message registers no oneofs, nested enums, extensions or nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] {
            global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor,
            global::Obvino.Common.Proto.Crypto.SymEncryptedBytesReflection.Descriptor,
            global::Obvino.Common.Proto.Crypto.CryptoKeyReflection.Descriptor,
            global::Obvino.Proto.OpApi.OpReflection.Descriptor,
            global::Obvino.Common.Proto.Crypto.CertifiedKeyPairReflection.Descriptor,
            global::Obvino.Proto.Envelope1.EncryptedKekReflection.Descriptor,
            global::Obvino.Proto.Envelope1.AccessControlReflection.Descriptor,
          },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Obvino.Proto.OpApi.OpResponseItem), global::Obvino.Proto.OpApi.OpResponseItem.Parser,
                new[] { "Index", "Op", "IdentityDataBytes", "NewAssociatedDataBytes", "NewPayloadDek", "NewUnwrappedPayloadDek", "OldUnwrappedPayloadDek", "NewPayloadKeks", "NewAccessControl", "ErrorMessage" },
                null, null, null, null)
          }));
    }
  }

}

#endregion Designer generated code

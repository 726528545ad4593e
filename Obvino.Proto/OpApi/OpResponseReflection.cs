#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Obvino.Proto.OpApi {
  public static class OpResponseReflection {
    #region Descriptor
    /// <summary>
    /// The runtime runs the static constructor before this getter's first use, so the returned
    /// field is already filled in.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static OpResponseReflection() {
      // The Base64 pieces are joined and then decoded into the raw descriptor bytes, so they must
      // stay in their current order for parsing to succeed.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CixRcmlkLlByb3RvL1Byb3RvRmlsZXMvT3BBcGkvT3BSZXNwb25zZS5wcm90",
            "bxIJcXJpZHByb3RvGh9nb29nbGUvcHJvdG9idWYvdGltZXN0YW1wLnByb3Rv",
            "GjVRcmlkLkNvbW1vbi5Qcm90by9Qcm90b0ZpbGVzL0NyeXB0by9TaWduZWRC",
            "eXRlcy5wcm90bxo5UXJpZC5Db21tb24uUHJvdG8vUHJvdG9GaWxlcy9Dcnlw",
            "dG8vQ2VydFNpZ25lZEJ5dGVzLnByb3RvGjtRcmlkLkNvbW1vbi5Qcm90by9Q",
            "cm90b0ZpbGVzL0NyeXB0by9TeW1FbmNyeXB0ZWRCeXRlcy5wcm90bxo8UXJp",
            "ZC5Db21tb24uUHJvdG8vUHJvdG9GaWxlcy9DcnlwdG8vQXN5bUVuY3J5cHRl",
            "ZEJ5dGVzLnByb3RvGjBRcmlkLlByb3RvL1Byb3RvRmlsZXMvT3BBcGkvT3BS",
            "ZXNwb25zZUl0ZW0ucHJvdG8aOlFyaWQuQ29tbW9uLlByb3RvL1Byb3RvRmls",
            "ZXMvQ3J5cHRvL0NlcnRpZmllZEtleVBhaXIucHJvdG8aN1FyaWQuUHJvdG8v",
            "UHJvdG9GaWxlcy9CbGluZEFwaS9CbGluZExvZ2luUmVzcG9uc2UucHJvdG8i",
            "pAEKCk9wUmVzcG9uc2USKAoFaXRlbXMYASADKAsyGS5xcmlkcHJvdG8uT3BS",
            "ZXNwb25zZUl0ZW0SNQoQcGF5bG9hZF9zaWduX2NrcBgCIAEoCzIbLnFyaWRw",
            "cm90by5DZXJ0aWZpZWRLZXlQYWlyEjUKDmxvZ2luX3Jlc3BvbnNlGAMgASgL",
            "Mh0ucXJpZHByb3RvLkJsaW5kTG9naW5SZXNwb25zZUITqgIQUXJpZC5Qcm90",
            "by5PcEFwaWIGcHJvdG8z"));
      // The imported descriptors let type references inside the bytes resolve. The name array maps
      // the message's fields, in order, to the Items, PayloadSignCkp and LoginResponse properties.
      // The outer nulls mean the file declares no top-level enums or extensions.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Obvino.Common.Proto.Crypto.SignedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.CertSignedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.SymEncryptedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.AsymEncryptedBytesReflection.Descriptor, global::Obvino.Proto.OpApi.OpResponseItemReflection.Descriptor, global::Obvino.Common.Proto.Crypto.CertifiedKeyPairReflection.Descriptor, global::Obvino.Proto.BlindApi.BlindLoginResponseReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Obvino.Proto.OpApi.OpResponse), global::Obvino.Proto.OpApi.OpResponse.Parser, new[]{ "Items", "PayloadSignCkp", "LoginResponse" }, null, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code

/*
 * Builds and exposes the protobuf file descriptor for the OpRequestItem message so the
 * Google.Protobuf runtime can reflect over it. A static constructor decodes an embedded serialized
 * descriptor, links it to the descriptors of the files it imports, and binds the message to its
 * CLR type and parser. The Descriptor property then hands out that one shared instance.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Obvino.Proto.OpApi {

  public static class OpRequestItemReflection {

    #region Descriptor
    /// <summary>
    /// Reading this property runs the static constructor first, so callers only ever see a fully
    /// built descriptor; if construction throws, every access raises TypeInitializationException.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned once, in the static constructor, and not changed afterwards.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static OpRequestItemReflection() {
      // The serialized descriptor is stored as Base64 chunks that are joined before decoding; the
      // decoded bytes must agree with the OpRequestItem class and with the dependency list below.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Ci9RcmlkLlByb3RvL1Byb3RvRmlsZXMvT3BBcGkvT3BSZXF1ZXN0SXRlbS5w",
            "cm90bxIJcXJpZHByb3RvGh9nb29nbGUvcHJvdG9idWYvdGltZXN0YW1wLnBy",
            "b3RvGjtRcmlkLkNvbW1vbi5Qcm90by9Qcm90b0ZpbGVzL0NyeXB0by9TeW1F",
            "bmNyeXB0ZWRCeXRlcy5wcm90bxozUXJpZC5Db21tb24uUHJvdG8vUHJvdG9G",
            "aWxlcy9DcnlwdG8vQ3J5cHRvS2V5LnByb3RvGiRRcmlkLlByb3RvL1Byb3Rv",
            "RmlsZXMvT3BBcGkvT3AucHJvdG8aMlFyaWQuUHJvdG8vUHJvdG9GaWxlcy9F",
            "bnZlbG9wZTEvRW5jcnlwdGVkS2VrLnByb3RvGjNRcmlkLlByb3RvL1Byb3Rv",
            "RmlsZXMvRW52ZWxvcGUxL0FjY2Vzc0NvbnRyb2wucHJvdG8aNVFyaWQuUHJv",
            "dG8vUHJvdG9GaWxlcy9FbnZlbG9wZTEvQWNjZXNzTGlzdERlbHRhLnByb3Rv",
            "IvYDCg1PcFJlcXVlc3RJdGVtEg0KBWluZGV4GAEgASgFEhkKAm9wGAIgASgO",
            "Mg0ucXJpZHByb3RvLk9wEhsKE2lkZW50aXR5X2RhdGFfYnl0ZXMYAyABKAwS",
            "IQoZb2xkX2Fzc29jaWF0ZWRfZGF0YV9ieXRlcxgEIAEoDBI1Cg9vbGRfcGF5",
            "bG9hZF9kZWsYBSABKAsyHC5xcmlkcHJvdG8uU3ltRW5jcnlwdGVkQnl0ZXMS",
            "MQoQb2xkX3BheWxvYWRfa2VrcxgGIAMoCzIXLnFyaWRwcm90by5FbmNyeXB0",
            "ZWRLZWsSHwoXb2xkX3BheWxvYWRfZGVrX3JlcXVlc3QYByABKAgSNAoSb2xk",
            "X2FjY2Vzc19jb250cm9sGAggASgLMhgucXJpZHByb3RvLkFjY2Vzc0NvbnRy",
            "b2wSOQoVbmV3X2FjY2Vzc19saXN0X2RlbHRhGAkgASgLMhoucXJpZHByb3Rv",
            "LkFjY2Vzc0xpc3REZWx0YRIhChluZXdfYXNzb2NpYXRlZF9kYXRhX2J5dGVz",
            "GAogASgMEhkKEW5ld190b3BfbGV2ZWxfa2V5GAsgASgFEh8KF25ld19wYXls",
            "b2FkX2Rla19yZXF1ZXN0GAwgASgIEiAKGHZhbGlkYXRlX2Fzc29jaWF0ZWRf",
            "ZGF0YRgNIAEoCEITqgIQUXJpZC5Qcm90by5PcEFwaWIGcHJvdG8z"));
      // Reading each dependency's Descriptor forces that class to initialize first, so imported
      // types resolve. The property names must follow the message's field order, because the
      // runtime pairs them with fields by position. The null arguments mean the message declares
      // no oneofs, nested enums, extensions or nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] {
            global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor,
            global::Obvino.Common.Proto.Crypto.SymEncryptedBytesReflection.Descriptor,
            global::Obvino.Common.Proto.Crypto.CryptoKeyReflection.Descriptor,
            global::Obvino.Proto.OpApi.OpReflection.Descriptor,
            global::Obvino.Proto.Envelope1.EncryptedKekReflection.Descriptor,
            global::Obvino.Proto.Envelope1.AccessControlReflection.Descriptor,
            global::Obvino.Proto.Envelope1.AccessListDeltaReflection.Descriptor,
          },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Obvino.Proto.OpApi.OpRequestItem), global::Obvino.Proto.OpApi.OpRequestItem.Parser, new[]{ "Index", "Op", "IdentityDataBytes", "OldAssociatedDataBytes", "OldPayloadDek", "OldPayloadKeks", "OldPayloadDekRequest", "OldAccessControl", "NewAccessListDelta", "NewAssociatedDataBytes", "NewTopLevelKey", "NewPayloadDekRequest", "ValidateAssociatedData" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code

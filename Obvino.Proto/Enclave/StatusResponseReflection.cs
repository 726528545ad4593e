/*
 * Supplies the protobuf reflection descriptor for the StatusResponse message, whose properties are
 * UserId, RequestType, Status and Response. The static constructor decodes an embedded base64
 * descriptor and links it to the Timestamp file descriptor, its only listed dependency. It also
 * registers the message class with its parser, and Descriptor returns the resulting shared
 * instance.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
using Google.Protobuf.WellKnownTypes;
 //TimeStamp Datatype
namespace Obvino.Proto.Enclave {

  /// <summary>Holder for reflection information generated from Obvino.Proto/ProtoFiles/Enclave/StatusResponse.proto</summary>
  public static partial class StatusResponseReflection {

    #region Descriptor
    /// <summary>File descriptor for Obvino.Proto/ProtoFiles/Enclave/StatusResponse.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Reading this triggers the static constructor first, so the descriptor is always built
      // before it is returned.
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs at most once, so decoding and linking happen a single time however many callers read
    /// Descriptor.
    /// </summary>
    static StatusResponseReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CjJRcmlkLlByb3RvL1Byb3RvRmlsZXMvRW5jbGF2ZS9TdGF0dXNSZXNwb25z",
            "ZS5wcm90bxIJcXJpZHByb3RvGh9nb29nbGUvcHJvdG9idWYvdGltZXN0YW1w",
            "LnByb3RvIlkKDlN0YXR1c1Jlc3BvbnNlEg8KB3VzZXJfaWQYASABKAkSFAoM",
            "cmVxdWVzdF90eXBlGAIgASgJEg4KBnN0YXR1cxgDIAEoCRIQCghyZXNwb25z",
            "ZRgEIAEoDEIVqgISUXJpZC5Qcm90by5FbmNsYXZlYgZwcm90bzM="));
      // Binds the four property names and the parser to the decoded descriptor.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Obvino.Proto.Enclave.StatusResponse), global::Obvino.Proto.Enclave.StatusResponse.Parser, new[]{ "UserId", "RequestType", "Status", "Response" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code

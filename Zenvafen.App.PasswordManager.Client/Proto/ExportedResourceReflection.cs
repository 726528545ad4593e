/*
 * Builds, once per process, the protobuf file descriptor that ExportedResource.Descriptor reads as
 * MessageTypes[0]. The static constructor decodes the embedded descriptor bytes, links them to the
 * Timestamp descriptor they depend on, and registers the ExportedResource type with its parser and
 * its twelve property names, so that reflection and JsonFormatter can map fields to properties.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pbr = global::Google.Protobuf.Reflection;
namespace Zenvafen.App.PasswordManager.Client.Proto {

  /// <summary>Holder for reflection information generated from ProtoFiles/Proto/ExportedResource.proto</summary>
  public static class ExportedResourceReflection {
    #region Descriptor
    /// <summary>File descriptor for ProtoFiles/Proto/ExportedResource.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The static constructor has already assigned this before any read.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only by the static constructor.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static ExportedResourceReflection() {
      // The chunks join into one base64 text of serialized descriptor bytes; malformed text makes
      // Convert throw, which fails type initialization.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CkJRcnMuUGFzc3dvcmRNYW5hZ2VyLkNsaWVudC9Qcm90b0ZpbGVzL1Byb3Rv",
            "L0V4cG9ydGVkUmVzb3VyY2UucHJvdG8SCXFyaWRwcm90bxofZ29vZ2xlL3By",
            "b3RvYnVmL3RpbWVzdGFtcC5wcm90byK6AgoQRXhwb3J0ZWRSZXNvdXJjZRIV",
            "Cg1xcnNfZmlsZV9uYW1lGAEgASgJEhMKC3Jlc291cmNlX2lkGAIgASgJEhUK",
            "DXJlc291cmNlX3R5cGUYAyABKAkSFQoNcmVzb3VyY2VfbmFtZRgEIAEoCRIQ",
            "Cgh1c2VybmFtZRgFIAEoCRIWCg5yZXNvdXJjZV9ub3RlcxgGIAEoCRIXCg9z",
            "ZWNyZXRfcGFzc3dvcmQYByABKAkSFAoMc2VjcmV0X25vdGVzGAggASgJEhsK",
            "E3NlY3JldF9maWxlX2NvbnRlbnQYCSABKAwSFgoOc2VjcmV0X3BhZGRpbmcY",
            "CiABKAkSEQoJZmlsZV9wYXRoGAsgASgJEisKB2NyZWF0ZWQYDCABKAsyGi5n",
            "b29nbGUucHJvdG9idWYuVGltZXN0YW1wQiOqAiBRcnMuUGFzc3dvcmRNYW5h",
            "Z2VyLkNsaWVudC5Qcm90b2IGcHJvdG8z"));
      // Timestamp is a dependency because field 12 refers to it; the property names follow field
      // numbers 1 through 12.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Zenvafen.App.PasswordManager.Client.Proto.ExportedResource), global::Zenvafen.App.PasswordManager.Client.Proto.ExportedResource.Parser, new[]{ "ZenvafenFileName", "ResourceId", "ResourceType", "ResourceName", "Username", "ResourceNotes", "SecretPassword", "SecretNotes", "SecretFileContent", "SecretPadding", "FilePath", "Created" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code

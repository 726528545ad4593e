/*
 * Builds, on first use, the descriptor that describes PaddedData to the Protocol Buffers
 * reflection API; PaddedData.Descriptor reads its first message type.
 */
using Google.Protobuf.Reflection;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

#region Designer generated code

namespace Obvino.Proto
{
  /// <summary>Holder for reflection information generated from Protofiles/PaddedData.proto</summary>
  public static class PaddedDataReflection
  {
    /// <summary>File descriptor for Protofiles/PaddedData.proto</summary>
    public static FileDescriptor Descriptor
    {
      get { return descriptor; }
    }

    #region Static

    private static FileDescriptor descriptor;

    static PaddedDataReflection()
    {
      byte[] descriptorData =
          System.Convert.FromBase64String(
              string.Concat(
                "ChtQcm90b0ZpbGVzL1BhZGRlZERhdGEucHJvdG8SCXFyaWRwcm90bxofZ29v",
                              "Z2xlL3Byb3RvYnVmL3RpbWVzdGFtcC5wcm90bxodUHJvdG9GaWxlcy9EYXRh",
                              "VHlwZUVudW0ucHJvdG8iKwoKUGFkZGVkRGF0YRIMCgRkYXRhGAEgASgMEg8K",
                              "B3BhZGRpbmcYAiABKAlCDaoCClFyaWQuUHJvdG9iBnByb3RvMw=="));
      // Reading the Timestamp and DataTypeEnumReflection descriptors here runs their static
      // constructors first, so both dependencies exist before this descriptor is linked to them.
      descriptor = FileDescriptor.FromGeneratedCode(descriptorData,
          new FileDescriptor[] { Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Obvino.Proto.DataTypeEnumReflection.Descriptor, },
          new GeneratedClrTypeInfo(null, null, new GeneratedClrTypeInfo[] {
                    new GeneratedClrTypeInfo(typeof(global::Obvino.Proto.PaddedData), global::Obvino.Proto.PaddedData.Parser, new[]{ "Data", "Padding" }, null, null, null, null)
          }));
    }
    #endregion

  }

}

#endregion Designer generated code

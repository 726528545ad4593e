/*
 * Builds, once in the static constructor, the protobuf file descriptor that
 * AssociatedData.Descriptor takes its message type from, joining embedded descriptor bytes with
 * the descriptors of two dependencies.
 */
using System;
using global::Google.Protobuf;
using global::Google.Protobuf.Reflection;

namespace Obvino.Proto.Zenvafen
{
    /// <summary>Holder for reflection information generated from AssociatedData.proto</summary>
    public static class AssociatedDataReflection
    {
        #region Descriptor
        /// <summary>
        /// Set only by the static constructor, which runs before the Descriptor property is first
        /// read.
        /// </summary>
        private static FileDescriptor descriptor;

        public static FileDescriptor Descriptor
        {
            get { return descriptor; }
        }

        static AssociatedDataReflection()
        {
            // The joined chunks are base64-decoded into serialized descriptor bytes, which must
            // stay consistent with AssociatedData's field numbers and wire tags.
            byte[] descriptorData = Convert.FromBase64String(
                string.Concat(
                    "CiNQcm90b0ZpbGVzL1Fycy9Bc3NvY2lhdGVkRGF0YS5wcm90bxIJcXJpZHBy",
                    "b3RvGh9nb29nbGUvcHJvdG9idWYvdGltZXN0YW1wLnByb3RvGidQcm90b0Zp",
                    "bGVzL1Fycy9Bc3NvY2lhdGVkRGF0YUl0ZW0ucHJvdG8iPQoOQXNzb2NpYXRl",
                    "ZERhdGESHAoUYXNzb2NpYXRlZF9kYXRhX3R5cGUYASABKAkSDQoFYnl0ZXMY",
                    "AiABKAxCEaoCDlFyaWQuUHJvdG8uUXJzYgZwcm90bzM="));
            // Reading each dependency's Descriptor initialises it first, and the names
            // "AssociatedDataType" and "Bytes" map to fields 1 and 2. This single entry is what
            // AssociatedData reads as MessageTypes[0].
            descriptor = FileDescriptor.FromGeneratedCode(descriptorData,
                new FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, AssociatedDataItemReflection.Descriptor },
                new GeneratedClrTypeInfo(null, null, new GeneratedClrTypeInfo[] {
                    new GeneratedClrTypeInfo(typeof(AssociatedData), AssociatedData.Parser, new[] { "AssociatedDataType", "Bytes" }, null, null, null, null)
                }));
        }
        #endregion Descriptor
    }
}

using System;
using System.CodeDom.Compiler;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace Obvino.Proto.Envelope1
{
	[GeneratedCode("protoc", null)]
	public enum EncryptedKekType
	{
		[pbr::OriginalName("ENCRYPTED_KEK_TYPE_UNSPECIFIED")] Unspecified = 0,
		[pbr::OriginalName("ENCRYPTED_KEK_TYPE_SYM")] Sym = 1,
		[pbr::OriginalName("ENCRYPTED_KEK_TYPE_ASYM")] Asym = 2,
	}
}

#region Designer generated code
#pragma warning disable CS1591, CS0612, CS3021, IDE1006, SA1312, SA1616, SA1629, SA1633, SA1003

namespace Obvino.Proto.Envelope1 {
	public static class EnumsReflection {

		#region Descriptor
		public static pbr::FileDescriptor Descriptor {
			get { return descriptor; }
		}
		private static pbr::FileDescriptor descriptor;

		static EnumsReflection() {
			byte[] descriptorData = global::System.Convert.FromBase64String(
				string.Concat(
					"CitRcmlkLlByb3RvL1Byb3RvRmlsZXMvRW52ZWxvcGUxL0VudW1zLnByb3Rv",
					"EglxcmlkcHJvdG8aH2dvb2dsZS9wcm90b2J1Zi90aW1lc3RhbXAucHJvdG8q",
					"bwoQRW5jcnlwdGVkS2VrVHlwZRIiCh5FTkNSWVBURURfS0VLX1RZUEVfVU5T",
					"UEVDSUZJRUQQABIaChZFTkNSWVBURURfS0VLX1RZUEVfU1lNEAESGwoXRU5D",
					"UllQVEVEX0tFS19UWVBFX0FTWU0QAkIXqgIUUXJpZC5Qcm90by5FbnZlbG9w",
					"ZTFiBnByb3RvMw=="));
			descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
				new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, },
				new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Obvino.Proto.Envelope1.EncryptedKekType), }, null, null));
		}
		#endregion

	}
}
#endregion Designer generated code

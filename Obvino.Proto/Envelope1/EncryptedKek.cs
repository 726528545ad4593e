using System;
using System.Diagnostics;
using System.CodeDom.Compiler;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace Obvino.Proto.Envelope1
{
	[DebuggerDisplay("{ToString(),nq}")]
	public sealed class EncryptedKek : global::Obvino.Proto.ProtoBase, pb::IMessage<EncryptedKek>, pb::IBufferMessage
	{
		private pb::UnknownFieldSet _unknownFields;

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public EncryptedKek()
		{
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public EncryptedKek(EncryptedKek other)
			: this()
		{
			encryptedKekType_ = other.encryptedKekType_;
			encryptedKekBytes_ = other.encryptedKekBytes_;
			_unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public EncryptedKek Clone()
		{
			return new EncryptedKek(this);
		}


		public static EncryptedKek Create(string base64string)
		{
			if (string.IsNullOrWhiteSpace(base64string))
				return null;

			byte[] d3SignedBytesBytes = Convert.FromBase64String(base64string);
			return Parser.ParseFrom(d3SignedBytesBytes);
		}

		public static EncryptedKek Create(byte[] bytes)
		{
			return Parser.ParseFrom(bytes);
		}

		public static EncryptedKek Create(pb::ByteString byteString)
		{
			return Create(byteString.ToByteArray());
		}


		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public static pb::MessageParser<EncryptedKek> Parser { get { return _parser; } }

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public static pbr::MessageDescriptor Descriptor
		{
			get { return global::Obvino.Proto.Envelope1.EncryptedKekReflection.Descriptor.MessageTypes[0]; }
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

		public const int EncryptedKekTypeFieldNumber = 1;

		private global::Obvino.Proto.Envelope1.EncryptedKekType encryptedKekType_;

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public EncryptedKekType EncryptedKekType
		{
			get { return encryptedKekType_; }
			set
			{
				encryptedKekType_ = value;
			}
		}

		public const int EncryptedKekBytesFieldNumber = 2;

		private pb::ByteString encryptedKekBytes_ = pb::ByteString.Empty;

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public pb::ByteString EncryptedKekBytes
		{
			get { return encryptedKekBytes_; }
			set
			{
				encryptedKekBytes_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public override bool Equals(object other)
		{
			return Equals(other as EncryptedKek);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public bool Equals(EncryptedKek other)
		{
			if (ReferenceEquals(other, null))
			{
				return false;
			}
			if (ReferenceEquals(other, this))
			{
				return true;
			}
			if (EncryptedKekType != other.EncryptedKekType) return false;
			if (EncryptedKekBytes != other.EncryptedKekBytes) return false;
			return object.Equals(_unknownFields, other._unknownFields);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public override int GetHashCode()
		{
			int hash = 1;
			if (EncryptedKekType != global::Obvino.Proto.Envelope1.EncryptedKekType.Unspecified) hash ^= EncryptedKekType.GetHashCode();
			if (EncryptedKekBytes.Length != 0) hash ^= EncryptedKekBytes.GetHashCode();
			if (_unknownFields != null)
			{
				hash ^= _unknownFields.GetHashCode();
			}
			return hash;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public override string ToString()
		{
			return pb::JsonFormatter.ToDiagnosticString(this);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public void WriteTo(pb::CodedOutputStream output)
		{
			output.WriteRawMessage(this);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output)
		{
			if (EncryptedKekType != global::Obvino.Proto.Envelope1.EncryptedKekType.Unspecified)
			{
				output.WriteRawTag(8);
				output.WriteEnum((int)EncryptedKekType);
			}
			if (EncryptedKekBytes.Length != 0)
			{
				output.WriteRawTag(18);
				output.WriteBytes(EncryptedKekBytes);
			}
			if (_unknownFields != null)
			{
				_unknownFields.WriteTo(ref output);
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public int CalculateSize()
		{
			int size = 0;
			if (EncryptedKekType != global::Obvino.Proto.Envelope1.EncryptedKekType.Unspecified)
			{
				size += 1 + pb::CodedOutputStream.ComputeEnumSize((int)EncryptedKekType);
			}
			if (EncryptedKekBytes.Length != 0)
			{
				size += 1 + pb::CodedOutputStream.ComputeBytesSize(EncryptedKekBytes);
			}
			if (_unknownFields != null)
			{
				size += _unknownFields.CalculateSize();
			}
			return size;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public void MergeFrom(EncryptedKek other)
		{
			if (other == null)
			{
				return;
			}
			if (other.EncryptedKekType != global::Obvino.Proto.Envelope1.EncryptedKekType.Unspecified)
			{
				EncryptedKekType = other.EncryptedKekType;
			}
			if (other.EncryptedKekBytes.Length != 0)
			{
				EncryptedKekBytes = other.EncryptedKekBytes;
			}
			_unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public void MergeFrom(pb::CodedInputStream input)
		{
			input.ReadRawMessage(this);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
		{
			uint tag;
			while ((tag = input.ReadTag()) != 0)
			{
				if ((tag & 7) == 4)
				{
					return;
				}
				switch (tag)
				{
				default:
					{
						_unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
						break;
					}
				case 8:
					{
						EncryptedKekType = (global::Obvino.Proto.Envelope1.EncryptedKekType)input.ReadEnum();
						break;
					}
				case 18:
					{
						EncryptedKekBytes = input.ReadBytes();
						break;
					}
				}
			}
		}

		static readonly pb::MessageParser<EncryptedKek> _parser = new pb::MessageParser<EncryptedKek>(() => new EncryptedKek());
	}
}

#region Designer generated code
#pragma warning disable CS1591, CS0612, CS3021, IDE1006, SA1312, SA1616, SA1629, SA1633, SA1003

namespace Obvino.Proto.Envelope1 {

	public static class EncryptedKekReflection {

		#region Descriptor
		public static pbr::FileDescriptor Descriptor {
			get { return descriptor; }
		}
		private static pbr::FileDescriptor descriptor;

		static EncryptedKekReflection() {
			byte[] descriptorData = global::System.Convert.FromBase64String(
				string.Concat(
					"CjJRcmlkLlByb3RvL1Byb3RvRmlsZXMvRW52ZWxvcGUxL0VuY3J5cHRlZEtl",
					"ay5wcm90bxIJcXJpZHByb3RvGh9nb29nbGUvcHJvdG9idWYvdGltZXN0YW1w",
					"LnByb3RvGjVRcmlkLkNvbW1vbi5Qcm90by9Qcm90b0ZpbGVzL0NyeXB0by9T",
					"aWduZWRCeXRlcy5wcm90bxo5UXJpZC5Db21tb24uUHJvdG8vUHJvdG9GaWxl",
					"cy9DcnlwdG8vQ2VydFNpZ25lZEJ5dGVzLnByb3RvGjtRcmlkLkNvbW1vbi5Q",
					"cm90by9Qcm90b0ZpbGVzL0NyeXB0by9TeW1FbmNyeXB0ZWRCeXRlcy5wcm90",
					"bxo8UXJpZC5Db21tb24uUHJvdG8vUHJvdG9GaWxlcy9DcnlwdG8vQXN5bUVu",
					"Y3J5cHRlZEJ5dGVzLnByb3RvGitRcmlkLlByb3RvL1Byb3RvRmlsZXMvRW52",
					"ZWxvcGUxL0VudW1zLnByb3RvImQKDEVuY3J5cHRlZEtlaxI3ChJlbmNyeXB0",
					"ZWRfa2VrX3R5cGUYASABKA4yGy5xcmlkcHJvdG8uRW5jcnlwdGVkS2VrVHlw",
					"ZRIbChNlbmNyeXB0ZWRfa2VrX2J5dGVzGAIgASgMQheqAhRRcmlkLlByb3Rv",
					"LkVudmVsb3BlMWIGcHJvdG8z"));
			descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
				new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Obvino.Common.Proto.Crypto.SignedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.CertSignedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.SymEncryptedBytesReflection.Descriptor, global::Obvino.Common.Proto.Crypto.AsymEncryptedBytesReflection.Descriptor, global::Obvino.Proto.Envelope1.EnumsReflection.Descriptor, },
				new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
					new pbr::GeneratedClrTypeInfo(typeof(global::Obvino.Proto.Envelope1.EncryptedKek), global::Obvino.Proto.Envelope1.EncryptedKek.Parser, new[]{ "EncryptedKekType", "EncryptedKekBytes" }, null, null, null, null)
				}));
		}
		#endregion

	}
}
#endregion Designer generated code

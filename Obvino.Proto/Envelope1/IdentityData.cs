using System;
using System.Diagnostics;
using System.CodeDom.Compiler;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace Obvino.Proto.Envelope1
{
	[DebuggerDisplay("{ToString(),nq}")]
	public sealed class IdentityData : global::Obvino.Common.Proto.ProtoBase, pb::IMessage<IdentityData>, pb::IBufferMessage
	{
		private pb::UnknownFieldSet _unknownFields;

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public IdentityData()
		{
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public IdentityData(IdentityData other)
			: this()
		{
			accessSignKey_ = other.accessSignKey_ != null ? other.accessSignKey_.Clone() : null;
			appName_ = other.appName_;
			topLevelKey_ = other.topLevelKey_;
			created_ = other.created_ != null ? other.created_.Clone() : null;
			createdBy_ = other.createdBy_;
			_unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public IdentityData Clone()
		{
			return new IdentityData(this);
		}


		public static IdentityData Create(string base64string)
		{
			if (string.IsNullOrWhiteSpace(base64string))
				return null;

			byte[] d3SignedBytesBytes = Convert.FromBase64String(base64string);
			return Parser.ParseFrom(d3SignedBytesBytes);
		}

		public static IdentityData Create(byte[] bytes)
		{
			return Parser.ParseFrom(bytes);
		}

		public static IdentityData Create(pb::ByteString byteString)
		{
			return Create(byteString.ToByteArray());
		}


		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public static pb::MessageParser<IdentityData> Parser { get { return _parser; } }

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public static pbr::MessageDescriptor Descriptor
		{
			get { return global::Obvino.Proto.Envelope1.IdentityDataReflection.Descriptor.MessageTypes[0]; }
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

		public const int AccessSignKeyFieldNumber = 1;

		private global::Obvino.Common.Proto.Crypto.CryptoKey accessSignKey_;

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public global::Obvino.Common.Proto.Crypto.CryptoKey AccessSignKey
		{
			get { return accessSignKey_; }
			set
			{
				accessSignKey_ = value;
			}
		}

		public const int AppNameFieldNumber = 2;

		private string appName_ = "";

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public string AppName
		{
			get { return appName_; }
			set
			{
				appName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
			}
		}

		public const int TopLevelKeyFieldNumber = 3;

		private int topLevelKey_;

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public int TopLevelKey
		{
			get { return topLevelKey_; }
			set
			{
				topLevelKey_ = value;
			}
		}

		public const int CreatedFieldNumber = 4;

		private global::Google.Protobuf.WellKnownTypes.Timestamp created_;

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public global::Google.Protobuf.WellKnownTypes.Timestamp Created
		{
			get { return created_; }
			set
			{
				created_ = value;
			}
		}

		public const int CreatedByFieldNumber = 5;

		private string createdBy_ = "";

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public string CreatedBy
		{
			get { return createdBy_; }
			set
			{
				createdBy_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public override bool Equals(object other)
		{
			return Equals(other as IdentityData);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public bool Equals(IdentityData other)
		{
			if (ReferenceEquals(other, null))
			{
				return false;
			}
			if (ReferenceEquals(other, this))
			{
				return true;
			}
			if (!object.Equals(AccessSignKey, other.AccessSignKey)) return false;
			if (AppName != other.AppName) return false;
			if (TopLevelKey != other.TopLevelKey) return false;
			if (!object.Equals(Created, other.Created)) return false;
			if (CreatedBy != other.CreatedBy) return false;
			return object.Equals(_unknownFields, other._unknownFields);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public override int GetHashCode()
		{
			int hash = 1;
			if (accessSignKey_ != null) hash ^= AccessSignKey.GetHashCode();
			if (AppName.Length != 0) hash ^= AppName.GetHashCode();
			if (TopLevelKey != 0) hash ^= TopLevelKey.GetHashCode();
			if (created_ != null) hash ^= Created.GetHashCode();
			if (CreatedBy.Length != 0) hash ^= CreatedBy.GetHashCode();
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
			if (accessSignKey_ != null)
			{
				output.WriteRawTag(10);
				output.WriteMessage(AccessSignKey);
			}
			if (AppName.Length != 0)
			{
				output.WriteRawTag(18);
				output.WriteString(AppName);
			}
			if (TopLevelKey != 0)
			{
				output.WriteRawTag(24);
				output.WriteInt32(TopLevelKey);
			}
			if (created_ != null)
			{
				output.WriteRawTag(34);
				output.WriteMessage(Created);
			}
			if (CreatedBy.Length != 0)
			{
				output.WriteRawTag(42);
				output.WriteString(CreatedBy);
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
			if (accessSignKey_ != null)
			{
				size += 1 + pb::CodedOutputStream.ComputeMessageSize(AccessSignKey);
			}
			if (AppName.Length != 0)
			{
				size += 1 + pb::CodedOutputStream.ComputeStringSize(AppName);
			}
			if (TopLevelKey != 0)
			{
				size += 1 + pb::CodedOutputStream.ComputeInt32Size(TopLevelKey);
			}
			if (created_ != null)
			{
				size += 1 + pb::CodedOutputStream.ComputeMessageSize(Created);
			}
			if (CreatedBy.Length != 0)
			{
				size += 1 + pb::CodedOutputStream.ComputeStringSize(CreatedBy);
			}
			if (_unknownFields != null)
			{
				size += _unknownFields.CalculateSize();
			}
			return size;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public void MergeFrom(IdentityData other)
		{
			if (other == null)
			{
				return;
			}
			if (other.accessSignKey_ != null)
			{
				if (accessSignKey_ == null)
				{
					AccessSignKey = new global::Obvino.Common.Proto.Crypto.CryptoKey();
				}
				AccessSignKey.MergeFrom(other.AccessSignKey);
			}
			if (other.AppName.Length != 0)
			{
				AppName = other.AppName;
			}
			if (other.TopLevelKey != 0)
			{
				TopLevelKey = other.TopLevelKey;
			}
			if (other.created_ != null)
			{
				if (created_ == null)
				{
					Created = new global::Google.Protobuf.WellKnownTypes.Timestamp();
				}
				Created.MergeFrom(other.Created);
			}
			if (other.CreatedBy.Length != 0)
			{
				CreatedBy = other.CreatedBy;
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
				case 10:
					{
						if (accessSignKey_ == null)
						{
							AccessSignKey = new global::Obvino.Common.Proto.Crypto.CryptoKey();
						}
						input.ReadMessage(AccessSignKey);
						break;
					}
				case 18:
					{
						AppName = input.ReadString();
						break;
					}
				case 24:
					{
						TopLevelKey = input.ReadInt32();
						break;
					}
				case 34:
					{
						if (created_ == null)
						{
							Created = new global::Google.Protobuf.WellKnownTypes.Timestamp();
						}
						input.ReadMessage(Created);
						break;
					}
				case 42:
					{
						CreatedBy = input.ReadString();
						break;
					}
				}
			}
		}

		static readonly pb::MessageParser<IdentityData> _parser = new pb::MessageParser<IdentityData>(() => new IdentityData());
	}
}

using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace Obvino.Proto.Zenvafen
{
    public sealed class AssociatedData : ProtoBase, IMessage<AssociatedData>, IEquatable<AssociatedData>, IDeepCloneable<AssociatedData>, IBufferMessage
    {
        #region Static Methods

        public static AssociatedData Create(string base64string)
        {
            if (string.IsNullOrWhiteSpace(base64string)) return null;
            var bytes = Convert.FromBase64String(base64string);
            return Parser.ParseFrom(bytes);

        }

        public static AssociatedData Create(byte[] bytes)
        {
            return Parser.ParseFrom(bytes);
        }

        public static AssociatedData Create(ByteString byteString)
        {
            return Parser.ParseFrom(byteString);
        }
        
        public static AssociatedData Create(AssociatedDataDek associatedDataDek)
        {
            return new AssociatedData
            {
                AssociatedDataType = "DEK",
                Bytes = associatedDataDek.ToByteString()
            };
        }

        public static AssociatedData Create(AssociatedDataPayload associatedDataPayload)
        {
            return new AssociatedData
            {
                AssociatedDataType = "PAY",
                Bytes = associatedDataPayload.ToByteString()
            };
        }

        #endregion

        #region Convenience Methods

        public AssociatedDataDek GetAssociatedDataDek()
        {
            if (AssociatedDataType != "DEK")
                throw new InvalidOperationException(
                    $"AssociatedDataDek does not support AssociatedDataType = '{AssociatedDataType}', it requires 'DEK'");

            return AssociatedDataDek.Create(Bytes);
        }

        public AssociatedDataPayload GetAssociatedDataPayload()
        {
            if (AssociatedDataType != "PAY")
                throw new InvalidOperationException(
                    $"AssociatedDataPayload does not support AssociatedDataType = '{AssociatedDataType}', it requires 'PAY'");
            
            return AssociatedDataPayload.Create(Bytes);
        }
        
        #endregion

        #region Generated Code

        private static readonly MessageParser<AssociatedData> _parser = new MessageParser<AssociatedData>(() => new AssociatedData());
        private UnknownFieldSet _unknownFields;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<AssociatedData> Parser { get { return _parser; } }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor
        {
            get { return AssociatedDataReflection.Descriptor.MessageTypes[0]; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public AssociatedData()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public AssociatedData(AssociatedData other) : this()
        {
            associatedDataType_ = other.associatedDataType_;
            bytes_ = other.bytes_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public AssociatedData Clone()
        {
            return new AssociatedData(this);
        }

        /// <summary>Field number for the "associated_data_type" field.</summary>
        public const int AssociatedDataTypeFieldNumber = 1;
        private string associatedDataType_ = "";

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string AssociatedDataType
        {
            get { return associatedDataType_; }
            set { associatedDataType_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        /// <summary>Field number for the "bytes" field.</summary>
        public const int BytesFieldNumber = 2;
        private ByteString bytes_ = ByteString.Empty;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public ByteString Bytes
        {
            get { return bytes_; }
            set { bytes_ = ProtoPreconditions.CheckNotNull(value, "value"); }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as AssociatedData);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(AssociatedData other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            if (AssociatedDataType != other.AssociatedDataType) return false;
            if (Bytes != other.Bytes) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (AssociatedDataType.Length != 0) hash ^= AssociatedDataType.GetHashCode();
            if (Bytes.Length != 0) hash ^= Bytes.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (AssociatedDataType.Length != 0)
            {
                output.WriteRawTag(10);
                output.WriteString(AssociatedDataType);
            }
            if (Bytes.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteBytes(Bytes);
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
            if (AssociatedDataType.Length != 0)
            {
                size += 1 + CodedOutputStream.ComputeStringSize(AssociatedDataType);
            }
            if (Bytes.Length != 0)
            {
                size += 1 + CodedOutputStream.ComputeBytesSize(Bytes);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(AssociatedData other)
        {
            if (other == null) return;
            if (other.AssociatedDataType.Length != 0)
            {
                AssociatedDataType = other.AssociatedDataType;
            }
            if (other.Bytes.Length != 0)
            {
                Bytes = other.Bytes;
            }
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 10:
                        AssociatedDataType = input.ReadString();
                        break;
                    case 18:
                        Bytes = input.ReadBytes();
                        break;
                }
            }
        }

        #endregion

    }

}

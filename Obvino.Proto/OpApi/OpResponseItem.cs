/*
 * Holds one protobuf message with ten fields, plus helpers that build it from base64 text, raw
 * bytes or a ByteString and report it as an error when ErrorMessage has non-blank text. Parsing
 * goes through the shared Parser, whose ParseFrom drives InternalMergeFrom tag by tag, and writing
 * goes through WriteTo, which hands off to InternalWriteTo. CalculateSize must count exactly the
 * bytes InternalWriteTo emits, so the two methods test the same conditions in the same field
 * order. Scalar fields at their default (0, empty bytes, empty string) and null sub-messages are
 * skipped on write, so a default value and an absent field look the same on the wire. Tags the
 * reader does not know are kept in _unknownFields, written back out, compared in Equals and copied
 * by Clone.
 */
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using Obvino.Common.Proto;
using Obvino.Common.Proto.Crypto;
using Obvino.Proto.Envelope1;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Obvino.Proto.OpApi;

[DebuggerDisplay("{ToString(),nq}")]
public sealed class OpResponseItem :
	ProtoBase,
	IMessage<OpResponseItem>,
	IMessage,
	IEquatable<OpResponseItem>,
	IDeepCloneable<OpResponseItem>,
	IBufferMessage
{
	/// <summary>
	/// Stays null until an unrecognised tag is read or merged in, which is why every user of it
	/// checks for null first.
	/// </summary>
	private UnknownFieldSet? _unknownFields;

	/// <summary>
	/// Null, empty or whitespace-only input returns null instead of throwing. Any other text that
	/// is not valid base64 makes FromBase64String throw a FormatException, and bytes that are not a
	/// valid message make ParseFrom throw.
	/// </summary>
	public static OpResponseItem? Create(string base64string)
	{
		if (string.IsNullOrWhiteSpace(base64string))
		{
			return null;
		}

		var bytes = Convert.FromBase64String(base64string);
		return Parser.ParseFrom(bytes);
	}

	public static OpResponseItem Create(byte[] bytes)
	{
		// Unlike the string overload, this one never returns null and lets ParseFrom throw on
		// malformed bytes.
		return Parser.ParseFrom(bytes);
	}
	public static OpResponseItem Create(ByteString byteString)
	{
		// ToByteArray copies the bytes, which are then parsed the same way as the byte[] overload.
		return Create(byteString.ToByteArray());
	}

	public bool IsError()
	{
		// A message made only of spaces counts as no error, the same blank test the string Create
		// uses.
		return !string.IsNullOrWhiteSpace(ErrorMessage);
	}

	public byte[] IdBytes
	{
		// ToByteArray returns a fresh copy on every call, so changing the returned array leaves
		// the message untouched.
		get { return IdentityDataBytes.ToByteArray(); }
	}

	public byte[] NewAdBytes
	{
		get { return NewAssociatedDataBytes.ToByteArray(); }
	}

	public byte[] NewAdIdBytes
	{
		// Passes the associated-data bytes first and the identity bytes second. Both come from
		// getters that copy, so each read builds new arrays.
		get { return Utils.Combine(NewAdBytes, IdBytes); }
	}

	/// <summary>
	/// The factory gives ParseFrom an empty instance that InternalMergeFrom then fills.
	/// </summary>
	private static readonly MessageParser<OpResponseItem> _parser = new(() => new OpResponseItem());

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public static MessageParser<OpResponseItem> Parser
	{
		get
		{
			return _parser;
		}
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public static MessageDescriptor Descriptor
	{
		get
		{
			// Relies on this message being the first type listed in the reflection descriptor.
			return OpResponseItemReflection.Descriptor.MessageTypes[0];
		}
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	MessageDescriptor IMessage.Descriptor
	{
		get
		{
			return Descriptor;
		}
	}

	/// <summary>
	/// A wire tag is the field number shifted left three bits, ORed with the wire type. For
	/// example, Index is field 1 as a varint (type 0), giving tag 8, the value tested in
	/// InternalMergeFrom.
	/// </summary>
	public const int IndexFieldNumber = 1;
	private int index_;

	public const int OpFieldNumber = 2;
	private Op op_;
	public const int IdentityDataBytesFieldNumber = 3;
	private ByteString identityDataBytes_ = ByteString.Empty;
	public const int NewAssociatedDataBytesFieldNumber = 4;
	private ByteString newAssociatedDataBytes_ = ByteString.Empty;
	public const int NewPayloadDekFieldNumber = 5;
	private SymEncryptedBytes newPayloadDek_;

	public const int NewUnwrappedPayloadDekFieldNumber = 6;
	private CryptoKey newUnwrappedPayloadDek_;

	public const int OldUnwrappedPayloadDekFieldNumber = 7;
	private CryptoKey oldUnwrappedPayloadDek_;

	public const int NewPayloadKeksFieldNumber = 8;
	/// <summary>
	/// Readonly and never null, so callers add to it through NewPayloadKeks and there is no setter.
	/// </summary>
	private readonly RepeatedField<EncryptedKek> newPayloadKeks_ = [];
	private static readonly FieldCodec<EncryptedKek> _repeated_newPayloadKeks_codec
		= Google.Protobuf.FieldCodec.ForMessage(66, Envelope1.EncryptedKek.Parser);

	public const int NewAccessControlFieldNumber = 9;
	private AccessControl newAccessControl_;

	public const int ErrorMessageFieldNumber = 10;
	/// <summary>
	/// Starts as "" rather than null, so the Length checks in GetHashCode, InternalWriteTo and
	/// CalculateSize are always safe.
	/// </summary>
	private string errorMessage_ = "";

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public OpResponseItem()
	{
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public OpResponseItem(OpResponseItem other) : this()
	{
		index_ = other.index_;
		op_ = other.op_;
		// ByteString is immutable, so sharing the instance between copies is enough.
		identityDataBytes_ = other.identityDataBytes_;
		newAssociatedDataBytes_ = other.newAssociatedDataBytes_;
		// Each sub-message is cloned, so changing the copy never reaches the original.
		newPayloadDek_ = other.newPayloadDek_ != null ? other.newPayloadDek_.Clone() : null;
		newUnwrappedPayloadDek_ = other.newUnwrappedPayloadDek_ != null ? other.newUnwrappedPayloadDek_.Clone() : null;
		oldUnwrappedPayloadDek_ = other.oldUnwrappedPayloadDek_ != null ? other.oldUnwrappedPayloadDek_.Clone() : null;
		newPayloadKeks_ = other.newPayloadKeks_.Clone();
		newAccessControl_ = other.newAccessControl_ != null ? other.newAccessControl_.Clone() : null;
		errorMessage_ = other.errorMessage_;
		_unknownFields = UnknownFieldSet.Clone(other._unknownFields);
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public OpResponseItem Clone()
	{
		return new OpResponseItem(this);
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public int Index
	{
		get
		{
			return index_;
		}
		set
		{
			index_ = value;
		}
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public Op Op
	{
		get
		{
			return op_;
		}
		set
		{
			op_ = value;
		}
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public ByteString IdentityDataBytes
	{
		get
		{
			return identityDataBytes_;
		}
		set
		{
			// Null is rejected with ArgumentNullException. To clear the field, assign
			// ByteString.Empty instead.
			identityDataBytes_ = ProtoPreconditions.CheckNotNull(value, "value");
		}
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public ByteString NewAssociatedDataBytes
	{
		get
		{
			return newAssociatedDataBytes_;
		}
		set
		{
			newAssociatedDataBytes_ = ProtoPreconditions.CheckNotNull(value, "value");
		}
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public SymEncryptedBytes NewPayloadDek
	{
		get
		{
			return newPayloadDek_;
		}
		set
		{
			newPayloadDek_ = value;
		}
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public CryptoKey NewUnwrappedPayloadDek
	{
		get
		{
			return newUnwrappedPayloadDek_;
		}
		set
		{
			newUnwrappedPayloadDek_ = value;
		}
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public CryptoKey OldUnwrappedPayloadDek
	{
		get
		{
			return oldUnwrappedPayloadDek_;
		}
		set
		{
			oldUnwrappedPayloadDek_ = value;
		}
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public RepeatedField<EncryptedKek> NewPayloadKeks
	{
		get
		{
			return newPayloadKeks_;
		}
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public AccessControl NewAccessControl
	{
		get
		{
			return newAccessControl_;
		}
		set
		{
			newAccessControl_ = value;
		}
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public string ErrorMessage
	{
		get
		{
			return errorMessage_;
		}
		set
		{
			// Null is rejected. Assign "" to clear the error, which makes IsError return false.
			errorMessage_ = ProtoPreconditions.CheckNotNull(value, "value");
		}
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public override bool Equals(object other)
	{
		return Equals(other as OpResponseItem);
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public bool Equals(OpResponseItem other)
	{
		if (ReferenceEquals(other, null))
		{
			return false;
		}
		if (ReferenceEquals(other, this))
		{
			return true;
		}
		if (Index != other.Index) return false;
		if (Op != other.Op) return false;
		// ByteString's != compares contents, not references.
		if (IdentityDataBytes != other.IdentityDataBytes) return false;
		if (NewAssociatedDataBytes != other.NewAssociatedDataBytes) return false;
		// object.Equals handles one side or both sides being null before it calls the
		// sub-message's own Equals.
		if (!object.Equals(NewPayloadDek, other.NewPayloadDek)) return false;
		if (!object.Equals(NewUnwrappedPayloadDek, other.NewUnwrappedPayloadDek)) return false;
		if (!object.Equals(OldUnwrappedPayloadDek, other.OldUnwrappedPayloadDek)) return false;
		if (!newPayloadKeks_.Equals(other.newPayloadKeks_)) return false;
		if (!object.Equals(NewAccessControl, other.NewAccessControl)) return false;
		if (ErrorMessage != other.ErrorMessage) return false;
		// Two messages that differ only in fields this type does not know still compare unequal.
		return Equals(_unknownFields, other._unknownFields);
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public override int GetHashCode()
	{
		// XORs in only fields that differ from their default. Equal messages therefore get equal
		// hashes, since Equals treats default and unset alike.
		int hash = 1;
		if (Index != 0) hash ^= Index.GetHashCode();
		if (Op != 0) hash ^= Op.GetHashCode();
		if (IdentityDataBytes.Length != 0) hash ^= IdentityDataBytes.GetHashCode();
		if (NewAssociatedDataBytes.Length != 0) hash ^= NewAssociatedDataBytes.GetHashCode();
		if (newPayloadDek_ != null) hash ^= NewPayloadDek.GetHashCode();
		if (newUnwrappedPayloadDek_ != null) hash ^= NewUnwrappedPayloadDek.GetHashCode();
		if (oldUnwrappedPayloadDek_ != null) hash ^= OldUnwrappedPayloadDek.GetHashCode();
		// Hashed unconditionally because the list is never null. An empty list still adds its own
		// hash.
		hash ^= newPayloadKeks_.GetHashCode();
		if (newAccessControl_ != null) hash ^= NewAccessControl.GetHashCode();
		if (ErrorMessage.Length != 0) hash ^= ErrorMessage.GetHashCode();
		if (_unknownFields != null)
		{
			hash ^= _unknownFields.GetHashCode();
		}
		return hash;
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public override string ToString()
	{
		// Emits a JSON diagnostic form, which DebuggerDisplay also shows.
		return JsonFormatter.ToDiagnosticString(this);
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public void WriteTo(CodedOutputStream output)
	{
		// WriteRawMessage goes through InternalWriteTo below.
		output.WriteRawMessage(this);
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	void IBufferMessage.InternalWriteTo(ref WriteContext output)
	{
		// Fields are written in ascending field-number order. For example, Index 0 writes nothing
		// and Index 5 writes bytes 8 then 5.
		if (Index != 0)
		{
			output.WriteRawTag(8);
			output.WriteInt32(Index);
		}
		if (Op != 0)
		{
			output.WriteRawTag(16);
			output.WriteEnum((int)Op);
		}
		if (IdentityDataBytes.Length != 0)
		{
			output.WriteRawTag(26);
			output.WriteBytes(IdentityDataBytes);
		}
		if (NewAssociatedDataBytes.Length != 0)
		{
			output.WriteRawTag(34);
			output.WriteBytes(NewAssociatedDataBytes);
		}
		if (newPayloadDek_ != null)
		{
			output.WriteRawTag(42);
			output.WriteMessage(NewPayloadDek);
		}
		if (newUnwrappedPayloadDek_ != null)
		{
			output.WriteRawTag(50);
			output.WriteMessage(NewUnwrappedPayloadDek);
		}
		if (oldUnwrappedPayloadDek_ != null)
		{
			output.WriteRawTag(58);
			output.WriteMessage(OldUnwrappedPayloadDek);
		}
		// Writes each entry with tag 66. An empty list writes nothing.
		newPayloadKeks_.WriteTo(ref output, _repeated_newPayloadKeks_codec);
		if (newAccessControl_ != null)
		{
			output.WriteRawTag(74);
			output.WriteMessage(NewAccessControl);
		}
		if (ErrorMessage.Length != 0)
		{
			output.WriteRawTag(82);
			output.WriteString(ErrorMessage);
		}
		if (_unknownFields != null)
		{
			// Unknown fields are appended after all known fields, so they survive a
			// parse-and-write round trip.
			_unknownFields.WriteTo(ref output);
		}
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public int CalculateSize()
	{
		int size = 0;
		if (Index != 0)
		{
			// The leading 1 is the tag byte, since every tag here is below 128. For example, Index
			// 300 takes 1 + 2 = 3 bytes, and a negative Index takes 1 + 10.
			size += 1 + CodedOutputStream.ComputeInt32Size(Index);
		}
		if (Op != 0)
		{
			size += 1 + CodedOutputStream.ComputeEnumSize((int)Op);
		}
		if (IdentityDataBytes.Length != 0)
		{
			size += 1 + CodedOutputStream.ComputeBytesSize(IdentityDataBytes);
		}
		if (NewAssociatedDataBytes.Length != 0)
		{
			size += 1 + CodedOutputStream.ComputeBytesSize(NewAssociatedDataBytes);
		}
		if (newPayloadDek_ != null)
		{
			size += 1 + CodedOutputStream.ComputeMessageSize(NewPayloadDek);
		}
		if (newUnwrappedPayloadDek_ != null)
		{
			size += 1 + CodedOutputStream.ComputeMessageSize(NewUnwrappedPayloadDek);
		}
		if (oldUnwrappedPayloadDek_ != null)
		{
			size += 1 + CodedOutputStream.ComputeMessageSize(OldUnwrappedPayloadDek);
		}
		// Covers both the tag and the length prefix of every entry.
		size += newPayloadKeks_.CalculateSize(_repeated_newPayloadKeks_codec);
		if (newAccessControl_ != null)
		{
			size += 1 + CodedOutputStream.ComputeMessageSize(NewAccessControl);
		}
		if (ErrorMessage.Length != 0)
		{
			size += 1 + CodedOutputStream.ComputeStringSize(ErrorMessage);
		}
		if (_unknownFields != null)
		{
			size += _unknownFields.CalculateSize();
		}
		return size;
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public void MergeFrom(OpResponseItem other)
	{
		// Merging null does nothing.
		if (other == null)
		{
			return;
		}
		// A scalar overwrites this one only when the other side is non-default, so a merge can
		// never reset a field to 0 or empty.
		if (other.Index != 0)
		{
			Index = other.Index;
		}
		if (other.Op != 0)
		{
			Op = other.Op;
		}
		if (other.IdentityDataBytes.Length != 0)
		{
			IdentityDataBytes = other.IdentityDataBytes;
		}
		if (other.NewAssociatedDataBytes.Length != 0)
		{
			NewAssociatedDataBytes = other.NewAssociatedDataBytes;
		}
		// Sub-messages are merged field by field into an existing instance, which is created empty
		// first if missing, rather than replaced.
		if (other.newPayloadDek_ != null)
		{
			if (newPayloadDek_ == null)
			{
				NewPayloadDek = new SymEncryptedBytes();
			}
			NewPayloadDek.MergeFrom(other.NewPayloadDek);
		}
		if (other.newUnwrappedPayloadDek_ != null)
		{
			if (newUnwrappedPayloadDek_ == null)
			{
				NewUnwrappedPayloadDek = new CryptoKey();
			}
			NewUnwrappedPayloadDek.MergeFrom(other.NewUnwrappedPayloadDek);
		}
		if (other.oldUnwrappedPayloadDek_ != null)
		{
			if (oldUnwrappedPayloadDek_ == null)
			{
				OldUnwrappedPayloadDek = new CryptoKey();
			}
			OldUnwrappedPayloadDek.MergeFrom(other.OldUnwrappedPayloadDek);
		}
		// Entries are appended and duplicates are kept, so merging the same message twice doubles
		// the list.
		newPayloadKeks_.Add(other.newPayloadKeks_);
		if (other.newAccessControl_ != null)
		{
			if (newAccessControl_ == null)
			{
				NewAccessControl = new AccessControl();
			}
			NewAccessControl.MergeFrom(other.NewAccessControl);
		}
		if (other.ErrorMessage.Length != 0)
		{
			ErrorMessage = other.ErrorMessage;
		}
		// Combines both unknown sets. The result may still be null when neither side has any.
		_unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	public void MergeFrom(CodedInputStream input)
	{
		// ReadRawMessage goes through InternalMergeFrom below, which adds onto any values already
		// set rather than clearing them.
		input.ReadRawMessage(this);
	}

	[DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
	void IBufferMessage.InternalMergeFrom(ref ParseContext input)
	{
		uint tag;
		// ReadTag returns 0 at the end of the input or the current length limit, which ends the
		// loop normally. The low three bits of a tag hold the wire type.
		while ((tag = input.ReadTag()) != 0)
		{
			if ((tag & 7) == 4)
			{
				// Abort on any end group tag.
				return;
			}
			switch (tag)
			{
				default:
					// A tag not listed below is stored, not dropped. This includes a known field
					// number sent with an unexpected wire type.
					_unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
					break;
				case 8:
				{
					Index = input.ReadInt32();
					break;
				}
				case 16:
				{
					// The number is cast without a range check, so a value the Op enum does not
					// name is kept as is.
					Op = (Op)input.ReadEnum();
					break;
				}
				case 26:
				{
					// If the field occurs more than once, the last value read wins.
					IdentityDataBytes = input.ReadBytes();
					break;
				}
				case 34:
				{
					NewAssociatedDataBytes = input.ReadBytes();
					break;
				}
				case 42:
				{
					// A second occurrence of the field merges into the instance created by the
					// first, matching MergeFrom(OpResponseItem).
					if (newPayloadDek_ == null)
					{
						NewPayloadDek = new SymEncryptedBytes();
					}
					input.ReadMessage(NewPayloadDek);
					break;
				}
				case 50:
				{
					if (newUnwrappedPayloadDek_ == null)
					{
						NewUnwrappedPayloadDek = new CryptoKey();
					}
					input.ReadMessage(NewUnwrappedPayloadDek);
					break;
				}
				case 58:
				{
					if (oldUnwrappedPayloadDek_ == null)
					{
						OldUnwrappedPayloadDek = new CryptoKey();
					}
					input.ReadMessage(OldUnwrappedPayloadDek);
					break;
				}
				case 66:
				{
					// Appends the entry or entries found at this tag to any already in the list.
					newPayloadKeks_.AddEntriesFrom(ref input, _repeated_newPayloadKeks_codec);
					break;
				}
				case 74:
				{
					if (newAccessControl_ == null)
					{
						NewAccessControl = new AccessControl();
					}
					input.ReadMessage(NewAccessControl);
					break;
				}
				case 82:
				{
					// Reads a length-prefixed UTF-8 string, replacing any earlier value.
					ErrorMessage = input.ReadString();
					break;
				}
			}
		}
	}
}

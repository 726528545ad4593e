/*
 * Represents one entry of the request's item list: a flag under field 1, two strings under fields
 * 2 and 3, two SymEncryptedBytes under fields 4 and 5, and a CryptoKey under field 6. Scalars
 * follow proto3 presence rules, so false and empty strings count as unset and are skipped by
 * InternalWriteTo, CalculateSize, GetHashCode and MergeFrom, while each of the three message
 * fields is unset only when null. Parsing runs through Parser into InternalMergeFrom and writing
 * runs through WriteTo into InternalWriteTo. Both must stay in step with CalculateSize, so the
 * length prefix an enclosing message writes matches the bytes that follow.
 */
using System;
using Obvino.Common.Proto;
using Obvino.Common.Proto.Crypto;
using Obvino.Proto.Reputation;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using pb = global::Google.Protobuf;
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

namespace Obvino.Proto.Reputation {
[global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
public sealed class CreateCocoRequestItem : ProtoBase, IMessage<CreateCocoRequestItem>, pb::IBufferMessage {
  private pb::UnknownFieldSet _unknownFields;
  /// <summary>
  /// Works like the list message's helper: blank text gives null, malformed Base64 makes
  /// Convert.FromBase64String throw, and anything else is parsed as wire bytes.
  /// </summary>
  public static CreateCocoRequestItem Create(string base64string) {
    if (string.IsNullOrWhiteSpace(base64string)) return null;
    var bytes = global::System.Convert.FromBase64String(base64string);
    return Parser.ParseFrom(bytes);
  }
  public static CreateCocoRequestItem Create(byte[] bytes) => Parser.ParseFrom(bytes);
  public static CreateCocoRequestItem Create(global::Google.Protobuf.ByteString byteString) => Create(byteString.ToByteArray());
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static global::Google.Protobuf.MessageParser<CreateCocoRequestItem> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
    get { return global::Obvino.Proto.Reputation.CreateCocoRequestItemReflection.Descriptor.MessageTypes[0]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  global::Google.Protobuf.Reflection.MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public CreateCocoRequestItem() {
  }

  /// <summary>
  /// The flag and strings are copied by value, which is harmless for immutable strings, while the
  /// three message fields are cloned so the copy owns its own sub-messages.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public CreateCocoRequestItem(CreateCocoRequestItem other) : this() {
    isNew_ = other.isNew_;
    contactId_ = other.contactId_;
    recipient_ = other.recipient_;
    encryptedContactTokenKey_ = other.encryptedContactTokenKey_ != null ? other.encryptedContactTokenKey_.Clone() : null;
    encryptedComplainTokenKey_ = other.encryptedComplainTokenKey_ != null ? other.encryptedComplainTokenKey_.Clone() : null;
    contactTokenKey_ = other.contactTokenKey_ != null ? other.contactTokenKey_.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public CreateCocoRequestItem Clone() {
    return new CreateCocoRequestItem(this);
  }

  /// <summary>Field number for the "is_new" field.</summary>
  public const int IsNewFieldNumber = 1;
  /// <summary>
  /// Defaults to false, and false is never written, so a parsed item without field 1 and one whose
  /// flag was set to false are indistinguishable.
  /// </summary>
  private bool isNew_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool IsNew {
    get { return isNew_; }
    set {
      isNew_ = value;
    }
  }

  /// <summary>Field number for the "contact_id" field.</summary>
  public const int ContactIdFieldNumber = 2;
  /// <summary>
  /// Starts as an empty string rather than null, so the Length checks in writing, sizing, hashing
  /// and merging never meet a null.
  /// </summary>
  private string contactId_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string ContactId {
    get { return contactId_; }
    set {
      // CheckNotNull throws ArgumentNullException on null, which keeps that invariant; assign an
      // empty string to clear the field.
      contactId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "recipient" field.</summary>
  public const int RecipientFieldNumber = 3;
  /// <summary>
  /// Follows the same rules as ContactId: it defaults to an empty string and rejects null in its
  /// setter.
  /// </summary>
  private string recipient_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string Recipient {
    get { return recipient_; }
    set {
      recipient_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "encrypted_contact_token_key" field.</summary>
  public const int EncryptedContactTokenKeyFieldNumber = 4;
  /// <summary>
  /// Null means field 4 is absent; field 5 uses the same message type, so the field number alone
  /// tells the two apart on the wire.
  /// </summary>
  private global::Obvino.Common.Proto.Crypto.SymEncryptedBytes encryptedContactTokenKey_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Obvino.Common.Proto.Crypto.SymEncryptedBytes EncryptedContactTokenKey {
    get { return encryptedContactTokenKey_; }
    set {
      encryptedContactTokenKey_ = value;
    }
  }

  /// <summary>Field number for the "encrypted_complain_token_key" field.</summary>
  public const int EncryptedComplainTokenKeyFieldNumber = 5;
  private global::Obvino.Common.Proto.Crypto.SymEncryptedBytes encryptedComplainTokenKey_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Obvino.Common.Proto.Crypto.SymEncryptedBytes EncryptedComplainTokenKey {
    get { return encryptedComplainTokenKey_; }
    set {
      encryptedComplainTokenKey_ = value;
    }
  }

  /// <summary>Field number for the "contact_token_key" field.</summary>
  public const int ContactTokenKeyFieldNumber = 6;
  /// <summary>
  /// Null means field 6 is absent; unlike fields 4 and 5, this field holds a CryptoKey rather than
  /// SymEncryptedBytes.
  /// </summary>
  private global::Obvino.Common.Proto.Crypto.CryptoKey contactTokenKey_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Obvino.Common.Proto.Crypto.CryptoKey ContactTokenKey {
    get { return contactTokenKey_; }
    set {
      contactTokenKey_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as CreateCocoRequestItem);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(CreateCocoRequestItem other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Strings are compared ordinally by value, and the message fields go through object.Equals,
    // which counts two nulls as equal.
    if (IsNew != other.IsNew) return false;
    if (ContactId != other.ContactId) return false;
    if (Recipient != other.Recipient) return false;
    if (!object.Equals(EncryptedContactTokenKey, other.EncryptedContactTokenKey)) return false;
    if (!object.Equals(EncryptedComplainTokenKey, other.EncryptedComplainTokenKey)) return false;
    if (!object.Equals(ContactTokenKey, other.ContactTokenKey)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // Default-valued fields are left out. An item with only IsNew set hashes to 1 ^
    // true.GetHashCode(), which is 1 ^ 1 = 0.
    if (IsNew != false) hash ^= IsNew.GetHashCode();
    if (ContactId.Length != 0) hash ^= ContactId.GetHashCode();
    if (Recipient.Length != 0) hash ^= Recipient.GetHashCode();
    if (encryptedContactTokenKey_ != null) hash ^= EncryptedContactTokenKey.GetHashCode();
    if (encryptedComplainTokenKey_ != null) hash ^= EncryptedComplainTokenKey.GetHashCode();
    if (contactTokenKey_ != null) hash ^= ContactTokenKey.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (IsNew != false) {
      // Tag 8 is field 1 with wire type 0 (varint), computed as (1 << 3) | 0, and the bool follows
      // as a single byte.
      output.WriteRawTag(8);
      output.WriteBool(IsNew);
    }
    if (ContactId.Length != 0) {
      // Tag 18 is (2 << 3) | 2 for a length-delimited field 2. Tags 26, 34, 42 and 50 follow the
      // same formula for fields 3 through 6.
      output.WriteRawTag(18);
      output.WriteString(ContactId);
    }
    if (Recipient.Length != 0) {
      output.WriteRawTag(26);
      output.WriteString(Recipient);
    }
    if (encryptedContactTokenKey_ != null) {
      output.WriteRawTag(34);
      output.WriteMessage(EncryptedContactTokenKey);
    }
    if (encryptedComplainTokenKey_ != null) {
      output.WriteRawTag(42);
      output.WriteMessage(EncryptedComplainTokenKey);
    }
    if (contactTokenKey_ != null) {
      output.WriteRawTag(50);
      output.WriteMessage(ContactTokenKey);
    }
    // Preserved unknown fields are written last, after every known field.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (IsNew != false) {
      // One byte for the tag plus one byte for the bool varint.
      size += 1 + 1;
    }
    if (ContactId.Length != 0) {
      // ComputeStringSize counts the length prefix plus the UTF-8 bytes, so a ContactId of "abc"
      // costs 1 + (1 + 3) = 5 bytes.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ContactId);
    }
    if (Recipient.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Recipient);
    }
    if (encryptedContactTokenKey_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(EncryptedContactTokenKey);
    }
    if (encryptedComplainTokenKey_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(EncryptedComplainTokenKey);
    }
    if (contactTokenKey_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ContactTokenKey);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(CreateCocoRequestItem other) {
    if (other == null) {
      return;
    }
    // Only non-default values overwrite. A merge can set IsNew to true or replace a string, but it
    // can never reset IsNew to false or clear a string.
    if (other.IsNew != false) {
      IsNew = other.IsNew;
    }
    if (other.ContactId.Length != 0) {
      ContactId = other.ContactId;
    }
    if (other.Recipient.Length != 0) {
      Recipient = other.Recipient;
    }
    // Message fields are merged recursively into the existing instance, and an empty instance is
    // created first when this side is null.
    if (other.encryptedContactTokenKey_ != null) {
      if (encryptedContactTokenKey_ == null) {
        EncryptedContactTokenKey = new global::Obvino.Common.Proto.Crypto.SymEncryptedBytes();
      }
      EncryptedContactTokenKey.MergeFrom(other.EncryptedContactTokenKey);
    }
    if (other.encryptedComplainTokenKey_ != null) {
      if (encryptedComplainTokenKey_ == null) {
        EncryptedComplainTokenKey = new global::Obvino.Common.Proto.Crypto.SymEncryptedBytes();
      }
      EncryptedComplainTokenKey.MergeFrom(other.EncryptedComplainTokenKey);
    }
    if (other.contactTokenKey_ != null) {
      if (contactTokenKey_ == null) {
        ContactTokenKey = new global::Obvino.Common.Proto.Crypto.CryptoKey();
      }
      ContactTokenKey.MergeFrom(other.ContactTokenKey);
    }
    // Unknown fields from both sides are combined rather than replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of the input, which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Tags for unknown fields are preserved in _unknownFields rather than dropped, so they
            // are written out again.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // When a scalar field repeats on the wire, each occurrence overwrites the previous
            // one, so the last value wins.
            IsNew = input.ReadBool();
            break;
          }
          case 18: {
            // ReadString decodes a length-prefixed UTF-8 string; as with the flag, a later
            // occurrence replaces an earlier one.
            ContactId = input.ReadString();
            break;
          }
          case 26: {
            Recipient = input.ReadString();
            break;
          }
          case 34: {
            // A repeated field 4 merges into the existing value instead of replacing it, and
            // fields 5 and 6 below behave the same way.
            if (encryptedContactTokenKey_ == null) {
              EncryptedContactTokenKey = new global::Obvino.Common.Proto.Crypto.SymEncryptedBytes();
            }
            input.ReadMessage(EncryptedContactTokenKey);
            break;
          }
          case 42: {
            if (encryptedComplainTokenKey_ == null) {
              EncryptedComplainTokenKey = new global::Obvino.Common.Proto.Crypto.SymEncryptedBytes();
            }
            input.ReadMessage(EncryptedComplainTokenKey);
            break;
          }
          case 50: {
            if (contactTokenKey_ == null) {
              ContactTokenKey = new global::Obvino.Common.Proto.Crypto.CryptoKey();
            }
            input.ReadMessage(ContactTokenKey);
            break;
          }
      }
    }
  }

  /// <summary>
  /// Each parse starts from a new empty item built by this factory, so defaults hold for any field
  /// absent from the input.
  /// </summary>
  private static readonly pb::MessageParser<CreateCocoRequestItem> _parser = new pb::MessageParser<CreateCocoRequestItem>(() => new CreateCocoRequestItem());

}

}

#endregion

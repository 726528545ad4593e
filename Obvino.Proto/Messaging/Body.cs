/*
 * Holds a protobuf message with two fields, a content-type string and a raw byte payload. The
 * Create overloads build one from Base64 text, a byte array, a ByteString, or a type plus bytes.
 * The parsing overloads go through the shared Parser, which fills a fresh instance via
 * InternalMergeFrom. Writing runs through WriteTo into InternalWriteTo, and CalculateSize sizes
 * the same fields. Fields at their empty default are neither written nor hashed. Tags this type
 * does not recognise are kept in _unknownFields, so they survive a parse-and-rewrite round trip.
 */
using System;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace Obvino.Proto.Messaging;

[DebuggerDisplay("{ToString(),nq}")]
public sealed class Body : Obvino.Proto.ProtoBase, IMessage<Body>, IEquatable<Body>, IDeepCloneable<Body>, IBufferMessage
{
  /// <summary>
  /// Returns null instead of throwing for null, empty or whitespace-only input. Text that is not
  /// valid Base64 makes Convert.FromBase64String throw a FormatException, and bytes that are not a
  /// valid message make the parser throw.
  /// </summary>
  public static Body Create(string base64string) {
    if (string.IsNullOrWhiteSpace(base64string)) { 
      return null; 
    }

    byte[] bytes = Convert.FromBase64String(base64string);
    return Parser.ParseFrom(bytes);
  }

  /// <summary>
  /// Parses the whole array as one message, with no empty check here; an empty array yields a Body
  /// whose two fields are both at their defaults.
  /// </summary>
  public static Body Create(byte[] bytes) {
    return Parser.ParseFrom(bytes);
  }

  /// <summary>
  /// Copies the ByteString out into a new array before parsing it.
  /// </summary>
  public static Body Create(ByteString byteString) {
    return Create(byteString.ToByteArray());
  }

  /// <summary>
  /// ByteString.CopyFrom takes its own copy, so later changes to contentBytes do not reach the
  /// message; a null contentType is rejected by the ContentType setter.
  /// </summary>
  public static Body Create(string contentType, byte[] contentBytes)
  {
    var body = new Body()
    {
      ContentBytes = ByteString.CopyFrom(contentBytes),
      ContentType = contentType
    };

    return body;
  }

  private static readonly MessageParser<Body> _parser = new MessageParser<Body>(() => new Body());
  private UnknownFieldSet _unknownFields;

  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static MessageParser<Body> Parser { get { return _parser; } }

  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static MessageDescriptor Descriptor {
    // Index 0 is the single message type registered in BodyReflection, which is Body.
    get { return BodyReflection.Descriptor.MessageTypes[0]; }
  }

  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  MessageDescriptor IMessage.Descriptor {
    get { return Descriptor; }
  }

  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public Body() {
  }

  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public Body(Body other) : this() {
    contentType_ = other.contentType_;
    contentBytes_ = other.contentBytes_;
    _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
  }

  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public Body Clone() {
    return new Body(this);
  }

  /// <summary>Field number for the "content_type" field.</summary>
  public const int ContentTypeFieldNumber = 1;
  private string contentType_ = "";
  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string ContentType {
    get { return contentType_; }
    set {
      contentType_ = ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "content_bytes" field.</summary>
  public const int ContentBytesFieldNumber = 2;
  private ByteString contentBytes_ = ByteString.Empty;
  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public ByteString ContentBytes {
    get { return contentBytes_; }
    set {
      contentBytes_ = ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as Body);
  }

  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(Body other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (ContentType != other.ContentType) return false;
    if (ContentBytes != other.ContentBytes) return false;
    // Unknown fields take part in equality, so two bodies with identical known fields but
    // different unparsed extra data are not equal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // Empty fields are skipped, matching InternalWriteTo, so a default-valued field leaves the
    // hash unchanged; a Body with every field at its default and no unknown fields hashes to 1.
    if (ContentType.Length != 0) hash ^= ContentType.GetHashCode();
    if (ContentBytes.Length != 0) hash ^= ContentBytes.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return JsonFormatter.ToDiagnosticString(this);
  }

  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void IBufferMessage.InternalWriteTo(ref WriteContext output) {
    if (ContentType.Length != 0) {
      // Tag 10 is field 1 with wire type 2 (length-delimited), (1 << 3) | 2; tag 18 below is field
      // 2 the same way, (2 << 3) | 2.
      output.WriteRawTag(10);
      output.WriteString(ContentType);
    }
    if (ContentBytes.Length != 0) {
      output.WriteRawTag(18);
      output.WriteBytes(ContentBytes);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (ContentType.Length != 0) {
      // The leading 1 is the one byte that tag 10 or 18 takes as a varint, and ComputeStringSize
      // adds the length prefix plus the UTF-8 bytes; "text/plain" therefore costs 1 + 1 + 10 = 12.
      size += 1 + CodedOutputStream.ComputeStringSize(ContentType);
    }
    if (ContentBytes.Length != 0) {
      size += 1 + CodedOutputStream.ComputeBytesSize(ContentBytes);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(Body other) {
    // Only non-empty fields of other overwrite this one, so a merge can set values but never clear
    // them back to empty; unknown fields are combined, not replaced.
    if (other == null) {
      return;
    }
    if (other.ContentType.Length != 0) {
      ContentType = other.ContentType;
    }
    if (other.ContentBytes.Length != 0) {
      ContentBytes = other.ContentBytes;
    }
    _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [DebuggerNonUserCode]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void IBufferMessage.InternalMergeFrom(ref ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 marks the end of a group, and returning hands control back to the enclosing
      // parser; a tag of 0 means the input is exhausted.
      if ((tag & 7) == 4) {
        return;
      }
      switch(tag) {
        default:
          // Unrecognised tags, including field 1 or 2 arriving with another wire type, are kept so
          // they are written back out unchanged.
          _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          // If field 1 or 2 appears more than once in the input, each read overwrites the earlier
          // value, so the last occurrence wins.
          ContentType = input.ReadString();
          break;
        }
        case 18: {
          ContentBytes = input.ReadBytes();
          break;
        }
      }
    }
  }
}

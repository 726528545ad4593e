/*
 * Holds a protocol buffer message with an optional CertSignedBytes payload under field 1 and a
 * repeated list of CreateCocoRequestItem entries under field 2. Callers build it through the
 * Create helpers or the shared Parser, which feed bytes into InternalMergeFrom. Serialization runs
 * from WriteTo into InternalWriteTo, and CalculateSize must agree byte for byte with what
 * InternalWriteTo emits. Clone, Equals and GetHashCode all work on the same three pieces of state:
 * the payload, the item list and any unrecognised fields kept from parsing so they survive a round
 * trip.
 */
using System;
using Obvino.Common.Proto;
using Obvino.Common.Proto.Crypto;
using Obvino.Proto.Reputation;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

namespace Obvino.Proto.Reputation {
[global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
public sealed class CreateCocoRequest : ProtoBase, IMessage<CreateCocoRequest>, pb::IBufferMessage {
  private pb::UnknownFieldSet _unknownFields;
  /// <summary>
  /// Null, empty or whitespace-only text yields null instead of an empty message. Any other text
  /// must be valid Base64, otherwise Convert.FromBase64String throws before parsing starts.
  /// </summary>
  public static CreateCocoRequest Create(string base64string) {
    if (string.IsNullOrWhiteSpace(base64string)) return null;
    var bytes = global::System.Convert.FromBase64String(base64string);
    return Parser.ParseFrom(bytes);
  }
  /// <summary>
  /// Parses raw wire bytes directly with the shared parser; an empty array yields a message with no
  /// payload and no items.
  /// </summary>
  public static CreateCocoRequest Create(byte[] bytes) => Parser.ParseFrom(bytes);
  /// <summary>
  /// The ByteString is copied into a new array and then parsed through the byte-array overload.
  /// </summary>
  public static CreateCocoRequest Create(global::Google.Protobuf.ByteString byteString) => Create(byteString.ToByteArray());
  /// <summary>
  /// One parser instance is reused by every Create overload; it builds each result through the
  /// parameterless constructor and then merges the input into it.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static global::Google.Protobuf.MessageParser<CreateCocoRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
    // Index 0 selects the first message type declared in the descriptor of this message's proto
    // file.
    get { return global::Obvino.Proto.Reputation.CreateCocoRequestReflection.Descriptor.MessageTypes[0]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  global::Google.Protobuf.Reflection.MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public CreateCocoRequest() {
  }

  /// <summary>
  /// Deep copy: the payload and every item are cloned along with the unknown fields, so changes to
  /// the copy do not reach the source message.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public CreateCocoRequest(CreateCocoRequest other) : this() {
    cocoRequest_ = other.cocoRequest_ != null ? other.cocoRequest_.Clone() : null;
    items_ = other.items_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public CreateCocoRequest Clone() {
    return new CreateCocoRequest(this);
  }

  /// <summary>Field number for the "coco_request" field.</summary>
  public const int CocoRequestFieldNumber = 1;
  /// <summary>
  /// Null means field 1 is absent; writing, sizing, hashing and merging all test presence against
  /// null rather than against an empty payload.
  /// </summary>
  private global::Obvino.Common.Proto.Crypto.CertSignedBytes cocoRequest_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::Obvino.Common.Proto.Crypto.CertSignedBytes CocoRequest {
    get { return cocoRequest_; }
    set {
      cocoRequest_ = value;
    }
  }

  /// <summary>Field number for the "items" field.</summary>
  public const int ItemsFieldNumber = 2;
  /// <summary>
  /// Tag 18 is field 2 with wire type 2 (length-delimited), computed as (2 &lt;&lt; 3) | 2, so each
  /// item is written as its own tagged, length-prefixed entry.
  /// </summary>
  private static readonly pb::FieldCodec<global::Obvino.Proto.Reputation.CreateCocoRequestItem> _repeated_items_codec
      = pb::FieldCodec.ForMessage(18, global::Obvino.Proto.Reputation.CreateCocoRequestItem.Parser);
  /// <summary>
  /// Readonly and initialised here, so it is never null; Items exposes this one list, and callers
  /// add or remove entries in place because there is no setter.
  /// </summary>
  private readonly pbc::RepeatedField<global::Obvino.Proto.Reputation.CreateCocoRequestItem> items_ = new pbc::RepeatedField<global::Obvino.Proto.Reputation.CreateCocoRequestItem>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pbc::RepeatedField<global::Obvino.Proto.Reputation.CreateCocoRequestItem> Items {
    get { return items_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as CreateCocoRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(CreateCocoRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // object.Equals treats two null payloads as equal and a null payload against a set one as
    // different; the item lists are then compared element by element, in order.
    if (!object.Equals(CocoRequest, other.CocoRequest)) return false;
    if(!items_.Equals(other.items_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // Starting from 1, each present part is XORed in, and a null payload is skipped, so messages
    // that Equals treats as equal get the same hash.
    if (cocoRequest_ != null) hash ^= CocoRequest.GetHashCode();
    hash ^= items_.GetHashCode();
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
    // Fields are written in field-number order: tag 10, which is (1 << 3) | 2, followed by the
    // length-prefixed payload; nothing is written when the payload is null.
    if (cocoRequest_ != null) {
      output.WriteRawTag(10);
      output.WriteMessage(CocoRequest);
    }
    // Writes one tag-18 entry per item; an empty list writes nothing.
    items_.WriteTo(ref output, _repeated_items_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (cocoRequest_ != null) {
      // One byte for tag 10 plus ComputeMessageSize, which counts the length prefix and the body:
      // a 5-byte payload gives 1 + 1 + 5 = 7.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(CocoRequest);
    }
    size += items_.CalculateSize(_repeated_items_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(CreateCocoRequest other) {
    if (other == null) {
      return;
    }
    // A payload from other is merged field by field into the existing one rather than replacing
    // it, and a null payload in other leaves this one untouched.
    if (other.cocoRequest_ != null) {
      if (cocoRequest_ == null) {
        CocoRequest = new global::Obvino.Common.Proto.Crypto.CertSignedBytes();
      }
      CocoRequest.MergeFrom(other.CocoRequest);
    }
    // Items from other are appended after the existing ones; duplicates are kept.
    items_.Add(other.items_);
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
            // Unrecognised tags are stored in _unknownFields so that writing the message again
            // preserves them.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // If field 1 appears more than once on the wire, each occurrence merges into the same
          // payload instead of replacing it.
          case 10: {
            if (cocoRequest_ == null) {
              CocoRequest = new global::Obvino.Common.Proto.Crypto.CertSignedBytes();
            }
            input.ReadMessage(CocoRequest);
            break;
          }
          case 18: {
            // Each tag-18 occurrence on the wire appends one more item to the list.
            items_.AddEntriesFrom(ref input, _repeated_items_codec);
            break;
          }
      }
    }
  }

  /// <summary>
  /// The factory gives the parser a fresh empty message for every parse, so parsed results never
  /// share state.
  /// </summary>
  private static readonly pb::MessageParser<CreateCocoRequest> _parser = new pb::MessageParser<CreateCocoRequest>(() => new CreateCocoRequest());

}

}

#endregion

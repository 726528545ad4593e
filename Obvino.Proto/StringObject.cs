/*
 * Wraps a single string in a one-field Protocol Buffers message and builds the reflection
 * descriptor that describes it. CreateWithString and the Create overloads build an instance from
 * text, Base64, raw bytes or a ByteString. Encoding runs through WriteTo and InternalWriteTo with
 * sizes from CalculateSize, and decoding through Parser into InternalMergeFrom. PaddedData uses
 * this message to turn its text payload into bytes and back. Unrecognised fields read from input
 * are held in _unknownFields and written out again on serialization.
 */
using System;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Designer generated code
namespace Obvino.Proto {

  #region Messages
  public sealed class StringObject : ProtoBase, IMessage<StringObject>, IEquatable<StringObject>, IBufferMessage
  {
    /// <summary>
    /// Null until an unrecognised field is read; holds such fields so they survive a parse and
    /// re-serialize.
    /// </summary>
    private UnknownFieldSet _unknownFields;

    public static StringObject CreateWithString(string s)
    {
      // A null argument throws ArgumentNullException from the Value setter.
      return new StringObject() { Value = s };
    }

    public static StringObject Create(string base64string)
    {
      // Null, empty or whitespace input returns null; invalid Base64 throws FormatException.
      if (string.IsNullOrWhiteSpace(base64string)) return null;
      var bytes = Convert.FromBase64String(base64string);
      return Parser.ParseFrom(bytes);
    }

    public static StringObject Create(byte[] bytes)
    {
      return Parser.ParseFrom(bytes);
    }

    public static StringObject Create(ByteString byteString)
    {
      // Parses the ByteString directly, without the array copy PaddedData.Create makes.
      return Parser.ParseFrom(byteString);
    }

    #region PB - GENERATED
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static global::Google.Protobuf.MessageParser<StringObject> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
      // Index 0 because StringObject is the only message type registered in StringObjectReflection
      // below.
      get { return global::Obvino.Proto.StringObjectReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    Google.Protobuf.Reflection.MessageDescriptor IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public StringObject() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public StringObject(StringObject other) : this() {
      // Sharing the string reference is enough because strings are immutable; only unknown fields
      // are cloned.
      value_ = other.value_;
      _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public StringObject Clone() {
      return new StringObject(this);
    }

    /// <summary>Field number for the "value" field.</summary>
    public const int ValueFieldNumber = 1;
    /// <summary>
    /// Defaults to the empty string and the setter rejects null, so Value is never null and Length
    /// checks need no null guard.
    /// </summary>
    private string value_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Value {
      get { return value_; }
      set {
        value_ = ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as StringObject);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(StringObject other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Ordinal string comparison; culture plays no part.
      if (Value != other.Value) return false;
      // Unknown fields count too, so equal values with different unrecognised fields compare
      // unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // An empty Value is left out of the hash, matching how an empty Value is not serialized.
      if (Value.Length != 0) hash ^= Value.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // Writes through the buffer-based path, which calls InternalWriteTo below.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Value.Length != 0) {
        // Tag 10 is (1 << 3) | 2: field number 1 with the length-delimited wire type.
        output.WriteRawTag(10);
        output.WriteString(Value);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (Value.Length != 0) {
        // Tag byte plus length prefix plus UTF-8 bytes; "hi" gives 1 + 1 + 2 = 4.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Value);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(StringObject other) {
      // Merging from null does nothing.
      if (other == null) {
        return;
      }
      // An empty incoming Value does not overwrite the current one, so merging "" onto "abc"
      // leaves "abc".
      if (other.Value.Length != 0) {
        Value = other.Value;
      }
      _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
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
      // A tag of 0 marks the end of input and stops the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognised fields are preserved instead of discarded.
            _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // When field 1 appears more than once, the last value read replaces earlier ones.
            Value = input.ReadString();
            break;
          }
        }
      }
    }

    #endregion

    /// <summary>
    /// Supplies Parser with a fresh, empty instance for each parse.
    /// </summary>
    private static readonly pb::MessageParser<StringObject> _parser = new pb::MessageParser<StringObject>(() => new StringObject());
  }
  #endregion

  /// <summary>Holder for reflection information generated from Protofiles/StringObject.proto</summary>
  public static class StringObjectReflection {
    /// <summary>File descriptor for Protofiles/StringObject.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Initialized by the static constructor before first access returns it.
      get { return descriptor; }
    }

    #region Static
    private static pbr::FileDescriptor descriptor;
    /// <summary>
    /// Runs once on first use of StringObjectReflection; reading the Timestamp and
    /// DataTypeEnumReflection descriptors forces their static constructors, so both dependencies
    /// exist before linking.
    /// </summary>
    static StringObjectReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Ch1Qcm90b0ZpbGVzL1N0cmluZ09iamVjdC5wcm90bxIJcXJpZHByb3RvGh9n",
            "b29nbGUvcHJvdG9idWYvdGltZXN0YW1wLnByb3RvGh1Qcm90b0ZpbGVzL0Rh",
            "dGFUeXBlRW51bS5wcm90byIdCgxTdHJpbmdPYmplY3QSDQoFdmFsdWUYASAB",
            "KAlCDaoCClFyaWQuUHJvdG9iBnByb3RvMw=="));
      // "Value" must match the CLR property name bound to field 1; renaming the property needs the
      // same change here.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, global::Obvino.Proto.DataTypeEnumReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Obvino.Proto.StringObject), global::Obvino.Proto.StringObject.Parser, new[]{ "Value" }, null, null, null, null)
          }));
    }
    #endregion
  }
}
#endregion Designer generated code

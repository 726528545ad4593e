/*
 * Wraps a byte payload together with a padding string as a two-field Protocol Buffers message.
 * CreateWith turns a text value into the payload by serializing it as a StringObject, and AsString
 * reverses that step. The Create overloads parse a message back from Base64 text, raw bytes or a
 * ByteString. Encoding runs through WriteTo and InternalWriteTo with sizes from CalculateSize,
 * while decoding runs through Parser into InternalMergeFrom, which keeps unrecognised fields in
 * _unknownFields so they are written back out unchanged.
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

namespace Obvino.Proto
{

  #region Messages

  public sealed class PaddedData : ProtoBase,
              IMessage<PaddedData>, IEquatable<PaddedData>, IBufferMessage
  {
    /// <summary>
    /// Holds fields read from the input whose tags this message does not know; null until such a
    /// field is seen.
    /// </summary>
    private UnknownFieldSet _unknownFields;

    /// <summary>
    /// A null data or padding throws ArgumentNullException from the property setters; an empty data
    /// string serializes to an empty StringObject, so Data ends up empty.
    /// </summary>
    public static PaddedData CreateWith(string data, string padding)
    {
      StringObject so = new StringObject();
      so.Value = data;
      return new PaddedData() { Data = so.ToByteString(), Padding = padding };
    }

    /// <summary>
    /// Parses Data as a StringObject and returns its Value; an empty Data parses to an empty
    /// message and yields an empty string, while bytes that are not a valid StringObject make the
    /// parser throw.
    /// </summary>
    public string AsString => StringObject.Create(Data)?.Value;

    public static PaddedData Create(string base64string)
    {
      // Null, empty or whitespace-only input returns null rather than throwing; text that is not
      // valid Base64 still throws FormatException from Convert.
      if (string.IsNullOrWhiteSpace(base64string)) return null;
      var bytes = Convert.FromBase64String(base64string);
      return Parser.ParseFrom(bytes);
    }

    public static PaddedData Create(byte[] bytes)
    {
      return Parser.ParseFrom(bytes);
    }

    /// <summary>
    /// Copies the ByteString into a new array before parsing; a null argument throws
    /// NullReferenceException on the ToByteArray call.
    /// </summary>
    public static PaddedData Create(ByteString byteString)
    {
      return Create(byteString.ToByteArray());
    }

    #region P B - G E N E R A T E D

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static global::Google.Protobuf.MessageParser<PaddedData> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor
    {
      // Index 0 because PaddedData is the only message type registered in PaddedDataReflection.
      get { return global::Obvino.Proto.PaddedDataReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    Google.Protobuf.Reflection.MessageDescriptor IMessage.Descriptor
    {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PaddedData()
    {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PaddedData(PaddedData other) : this()
    {
      // Sharing references is enough here because ByteString and string are immutable; only the
      // unknown fields need a deep clone.
      data_ = other.data_;
      padding_ = other.padding_;
      _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PaddedData Clone()
    {
      return new PaddedData(this);
    }

    /// <summary>Field number for the "data" field.</summary>
    public const int DataFieldNumber = 1;
    /// <summary>
    /// Starts as ByteString.Empty and the setter rejects null, so Data is never null and the Length
    /// checks below can rely on that.
    /// </summary>
    private ByteString data_ = ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ByteString Data
    {
      get { return data_; }
      set
      {
        data_ = ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "padding" field.</summary>
    public const int PaddingFieldNumber = 2;
    private string padding_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Padding
    {
      get { return padding_; }
      set
      {
        padding_ = ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
      return Equals(other as PaddedData);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(PaddedData other)
    {
      if (ReferenceEquals(other, null))
      {
        return false;
      }
      if (ReferenceEquals(other, this))
      {
        return true;
      }
      // ByteString overloads != to compare contents, so two separately parsed but identical
      // payloads count as equal.
      if (Data != other.Data) return false;
      if (Padding != other.Padding) return false;
      // Unknown fields take part in equality, so messages that agree on Data and Padding but
      // carried different unrecognised fields are unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
      int hash = 1;
      // Empty fields are skipped, which matches serialization, where default values are not
      // written either.
      if (Data.Length != 0) hash ^= Data.GetHashCode();
      if (Padding.Length != 0) hash ^= Padding.GetHashCode();
      if (_unknownFields != null)
      {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString()
    {
      return JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output)
    {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output)
    {
      if (Data.Length != 0)
      {
        // Tag 10 is field number 1 shifted left by three bits, ORed with wire type 2 for
        // length-delimited data: (1 << 3) | 2 = 10.
        output.WriteRawTag(10);
        output.WriteBytes(Data);
      }
      if (Padding.Length != 0)
      {
        // Field 2, also length-delimited, gives (2 << 3) | 2 = 18.
        output.WriteRawTag(18);
        output.WriteString(Padding);
      }
      if (_unknownFields != null)
      {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize()
    {
      int size = 0;
      if (Data.Length != 0)
      {
        // One byte for the tag plus the length prefix and payload; for a 3-byte Data this adds 1 +
        // 1 + 3 = 5.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(Data);
      }
      if (Padding.Length != 0)
      {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Padding);
      }
      if (_unknownFields != null)
      {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(PaddedData other)
    {
      // Merging from null is a no-op rather than an error.
      if (other == null)
      {
        return;
      }
      // Only non-empty values overwrite, so merging a message whose Data is empty keeps this
      // instance's current Data.
      if (other.Data.Length != 0)
      {
        Data = other.Data;
      }
      if (other.Padding.Length != 0)
      {
        Padding = other.Padding;
      }
      _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input)
    {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
    {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0)
      {
        switch (tag)
        {
          default:
            // Unrecognised tags are kept rather than dropped, so re-serializing a parsed message
            // preserves them.
            _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10:
            {
              // If field 1 occurs more than once in the input, the last occurrence wins.
              Data = input.ReadBytes();
              break;
            }
          case 18:
            {
              Padding = input.ReadString();
              break;
            }
        }
      }
    }

    #endregion

    /// <summary>
    /// Factory that Parser uses to create the fresh instance each parse fills.
    /// </summary>
    private static readonly pb::MessageParser<PaddedData> _parser = new pb::MessageParser<PaddedData>(() => new PaddedData());
  }
  #endregion
}

#endregion Designer generated code

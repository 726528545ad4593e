#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Zenvafen.App.PasswordManager.Client.Proto {
  #region Messages

  /// <summary>
  /// Represents a unique password manager entry.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGenerated]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public sealed class ExportedResource : Obvino.Proto.ProtoBase, pb::IMessage<ExportedResource>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Holds fields whose numbers this class does not know, so they survive a parse and are written
    /// back out unchanged. Null until such a field is read.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Null, empty or whitespace text returns null instead of throwing. Text that is not valid
    /// Base64 throws FormatException from Convert. Bytes that are not a valid message throw from
    /// the parser.
    /// </summary>
    public static ExportedResource Create(string base64string)
    {
      if (string.IsNullOrWhiteSpace(base64string))
        return null;

      byte[] input = global::System.Convert.FromBase64String(base64string);
      return ExportedResource.Parser.ParseFrom(input);
    }

    /// <summary>
    /// Unlike the text overload, this has no empty check. An empty array parses to an entry with
    /// every field at its default.
    /// </summary>
    public static ExportedResource Create(byte[] bytes)
    {
      return ExportedResource.Parser.ParseFrom(bytes);
    }

    public static ExportedResource Create(pb::ByteString byteString)
    {
      return ExportedResource.Parser.ParseFrom(byteString);
    }

        /// <summary>
    /// Zenvafen file name the resource is stored in, confirmation only
    /// </summary>
    private string zenvafenFileName_ = "";

    /// <summary>
    /// The resource's id, local to the server it is stored on
    /// </summary>
    private string resourceId_ = "";

    /// <summary>
    /// The type of file to store (e.g. 'Password' or 'KeyValuePair')
    /// </summary>
    private string resourceType_ = "";

    /// <summary>
    /// The name of the resource, usually the service or administrator name
    /// </summary>
    private string resourceName_ = "";

    /// <summary>
    /// The username or Id to access the resource
    /// </summary>
    private string username_ = "";

    /// <summary>
    /// The public notes associated with this resource
    /// </summary>
    private string resourceNotes_ = "";

    /// <summary>
    /// The secret password or key to access the resource - unencrypted
    /// </summary>
    private string secretPassword_ = "";

    /// <summary>
    /// The secret notes associated with this resource - unencrypted
    /// </summary>
    private string secretNotes_ = "";

    /// <summary>
    /// The content of secret file associated with this resource - unencrypted
    /// </summary>
    private pb::ByteString secretFileContent_ = pb::ByteString.Empty;

    /// <summary>
    /// The padding content to beef up the file size if desired
    /// </summary>
    private string secretPadding_ = "";

        /// <summary>
    /// Local path the resource was serialized from, was stored on, or deserialized to
    /// </summary>
    private string filePath_ = "";

    /// <summary>
    /// Time resource was created
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp created_;

    /// <summary>
    /// Every string starts as "" and the file content as ByteString.Empty, never null. Created
    /// starts null, which means the entry has no creation time.
    /// </summary>
    public ExportedResource() {
    }

    public ExportedResource(ExportedResource other) : this() {
      zenvafenFileName_ = other.zenvafenFileName_;
      resourceId_ = other.resourceId_;
      resourceType_ = other.resourceType_;
      resourceName_ = other.resourceName_;
      username_ = other.username_;
      resourceNotes_ = other.resourceNotes_;
      secretPassword_ = other.secretPassword_;
      secretNotes_ = other.secretNotes_;
      // Strings and ByteString are immutable, so both copies can share them. Only the mutable
      // Timestamp and the unknown fields need cloning.
      secretFileContent_ = other.secretFileContent_;
      secretPadding_ = other.secretPadding_;
      filePath_ = other.filePath_;
      // The Timestamp is cloned because it is mutable. Sharing it would let an edit to one copy's
      // Created change the other.
      created_ = other.created_ != null ? other.created_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public ExportedResource Clone() {
      return new ExportedResource(this);
    }

    /// <summary>Field number for the "zenvafen_file_name" field.</summary>
    public const int ZenvafenFileNameFieldNumber = 1;
    /// <summary>
    /// Zenvafen file name the resource is stored in, confirmation only
    /// </summary>
    public string ZenvafenFileName {
      get { return zenvafenFileName_; }
      set {
        // A null value throws ArgumentNullException. Use "" to clear the field, which then is left
        // out on write.
        zenvafenFileName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "resource_id" field.</summary>
    public const int ResourceIdFieldNumber = 2;
    /// <summary>
    /// The resource's id, local to the server it is stored on
    /// </summary>
    public string ResourceId {
      get { return resourceId_; }
      set {
        resourceId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "resource_type" field.</summary>
    public const int ResourceTypeFieldNumber = 3;
    /// <summary>
    /// The type of file to store (e.g. 'Password' or 'KeyValuePair')
    /// </summary>
    public string ResourceType {
      get { return resourceType_; }
      set {
        resourceType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "resource_name" field.</summary>
    public const int ResourceNameFieldNumber = 4;
    /// <summary>
    /// The name of the resource, usually the service or administrator name
    /// </summary>
    public string ResourceName {
      get { return resourceName_; }
      set {
        resourceName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "username" field.</summary>
    public const int UsernameFieldNumber = 5;
    /// <summary>
    /// The username or Id to access the resource
    /// </summary>
    public string Username {
      get { return username_; }
      set {
        username_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "resource_notes" field.</summary>
    public const int ResourceNotesFieldNumber = 6;
    /// <summary>
    /// The public notes associated with this resource
    /// </summary>
    public string ResourceNotes {
      get { return resourceNotes_; }
      set {
        resourceNotes_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "secret_password" field.</summary>
    public const int SecretPasswordFieldNumber = 7;
    /// <summary>
    /// The secret password or key to access the resource - unencrypted
    /// </summary>
    public string SecretPassword {
      get { return secretPassword_; }
      set {
        secretPassword_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "secret_notes" field.</summary>
    public const int SecretNotesFieldNumber = 8;
    /// <summary>
    /// The secret notes associated with this resource - unencrypted
    /// </summary>
    public string SecretNotes {
      get { return secretNotes_; }
      set {
        secretNotes_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "secret_file_content" field.</summary>
    public const int SecretFileContentFieldNumber = 9;
    /// <summary>
    /// The content of secret file associated with this resource - unencrypted
    /// </summary>
    public pb::ByteString SecretFileContent {
      get { return secretFileContent_; }
      set {
        secretFileContent_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "secret_padding" field.</summary>
    public const int SecretPaddingFieldNumber = 10;
    /// <summary>
    /// The padding content to beef up the file size if desired
    /// </summary>
    public string SecretPadding {
      get { return secretPadding_; }
      set {
        secretPadding_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "file_path" field.</summary>
    public const int FilePathFieldNumber = 11;
    /// <summary>
    /// Local path the resource was serialized from, was stored on, or deserialized to
    /// </summary>
    public string FilePath {
      get { return filePath_; }
      set {
        filePath_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "created" field.</summary>
    public const int CreatedFieldNumber = 12;
    /// <summary>
    /// Time resource was created
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Timestamp Created {
      get { return created_; }
      set {
        // Unlike the string fields, null is accepted here and means the field is absent.
        created_ = value;
      }
    }

    /// <summary>Gets the descriptor for this message.</summary>
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 assumes this is the first message declared in the descriptor.
      get { return global::Zenvafen.App.PasswordManager.Client.Proto.ExportedResourceReflection.Descriptor.MessageTypes[0]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// The factory makes a fresh instance for each parse, so parsed entries never share state.
    /// </summary>
    private static readonly pb::MessageParser<ExportedResource> _parser = new pb::MessageParser<ExportedResource>(() => new ExportedResource());
    /// <summary>Gets the parser for this message type.</summary>
    public static pb::MessageParser<ExportedResource> Parser { get { return _parser; } }

    public override bool Equals(object other) {
      return Equals(other as ExportedResource);
    }

    /// <summary>
    /// Empty strings and absent fields compare equal to each other. A null Created only equals
    /// another null.
    /// </summary>
    public bool Equals(ExportedResource other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ZenvafenFileName != other.ZenvafenFileName) return false;
      if (ResourceId != other.ResourceId) return false;
      if (ResourceType != other.ResourceType) return false;
      if (ResourceName != other.ResourceName) return false;
      if (Username != other.Username) return false;
      if (ResourceNotes != other.ResourceNotes) return false;
      if (SecretPassword != other.SecretPassword) return false;
      if (SecretNotes != other.SecretNotes) return false;
      // ByteString equality compares content byte by byte, not references.
      if (SecretFileContent != other.SecretFileContent) return false;
      if (SecretPadding != other.SecretPadding) return false;
      if (FilePath != other.FilePath) return false;
      if (!object.Equals(Created, other.Created)) return false;
      return object.Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// The hash starts at 1 and is XORed with each non-default field. Default fields are skipped,
    /// so an entry equal to a fresh one hashes to 1, in line with Equals.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (ZenvafenFileName.Length != 0) hash ^= ZenvafenFileName.GetHashCode();
      if (ResourceId.Length != 0) hash ^= ResourceId.GetHashCode();
      if (ResourceType.Length != 0) hash ^= ResourceType.GetHashCode();
      if (ResourceName.Length != 0) hash ^= ResourceName.GetHashCode();
      if (Username.Length != 0) hash ^= Username.GetHashCode();
      if (ResourceNotes.Length != 0) hash ^= ResourceNotes.GetHashCode();
      if (SecretPassword.Length != 0) hash ^= SecretPassword.GetHashCode();
      if (SecretNotes.Length != 0) hash ^= SecretNotes.GetHashCode();
      if (SecretFileContent.Length != 0) hash ^= SecretFileContent.GetHashCode();
      if (SecretPadding.Length != 0) hash ^= SecretPadding.GetHashCode();
      if (FilePath.Length != 0) hash ^= FilePath.GetHashCode();
      if (created_ != null) hash ^= Created.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    /// <summary>
    /// Renders every non-default field as JSON, secret password, notes and file content included.
    /// </summary>
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Each tag is the field number shifted left 3, ORed with wire type 2 (length-delimited). For
    /// example, field 1 gives 1&lt;&lt;3|2 = 10. Fields equal to their default are not written.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ZenvafenFileName.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ZenvafenFileName);
      }
      if (ResourceId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ResourceId);
      }
      if (ResourceType.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(ResourceType);
      }
      if (ResourceName.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(ResourceName);
      }
      if (Username.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(Username);
      }
      if (ResourceNotes.Length != 0) {
        output.WriteRawTag(50);
        output.WriteString(ResourceNotes);
      }
      if (SecretPassword.Length != 0) {
        output.WriteRawTag(58);
        output.WriteString(SecretPassword);
      }
      if (SecretNotes.Length != 0) {
        output.WriteRawTag(66);
        output.WriteString(SecretNotes);
      }
      if (SecretFileContent.Length != 0) {
        output.WriteRawTag(74);
        output.WriteBytes(SecretFileContent);
      }
      if (SecretPadding.Length != 0) {
        output.WriteRawTag(82);
        output.WriteString(SecretPadding);
      }
      if (FilePath.Length != 0) {
        output.WriteRawTag(90);
        output.WriteString(FilePath);
      }
      // Tag 98 is field 12 (12<<3|2). It is written whenever Created is set, even if it holds the
      // zero time.
      if (created_ != null) {
        output.WriteRawTag(98);
        output.WriteMessage(Created);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// This must stay in step with InternalWriteTo. The leading 1 is the one-byte tag, which holds
    /// for field numbers up to 15. ComputeStringSize adds the length prefix, so "abc" costs 1 + 1 +
    /// 3 = 5 bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (ZenvafenFileName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ZenvafenFileName);
      }
      if (ResourceId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ResourceId);
      }
      if (ResourceType.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ResourceType);
      }
      if (ResourceName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ResourceName);
      }
      if (Username.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Username);
      }
      if (ResourceNotes.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ResourceNotes);
      }
      if (SecretPassword.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SecretPassword);
      }
      if (SecretNotes.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SecretNotes);
      }
      if (SecretFileContent.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(SecretFileContent);
      }
      if (SecretPadding.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SecretPadding);
      }
      if (FilePath.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(FilePath);
      }
      if (created_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Created);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Only non-empty values from other overwrite this entry, so a merge can never clear a field
    /// back to "". A null other is ignored.
    /// </summary>
    public void MergeFrom(ExportedResource other) {
      if (other == null) {
        return;
      }
      if (other.ZenvafenFileName.Length != 0) {
        ZenvafenFileName = other.ZenvafenFileName;
      }
      if (other.ResourceId.Length != 0) {
        ResourceId = other.ResourceId;
      }
      if (other.ResourceType.Length != 0) {
        ResourceType = other.ResourceType;
      }
      if (other.ResourceName.Length != 0) {
        ResourceName = other.ResourceName;
      }
      if (other.Username.Length != 0) {
        Username = other.Username;
      }
      if (other.ResourceNotes.Length != 0) {
        ResourceNotes = other.ResourceNotes;
      }
      if (other.SecretPassword.Length != 0) {
        SecretPassword = other.SecretPassword;
      }
      if (other.SecretNotes.Length != 0) {
        SecretNotes = other.SecretNotes;
      }
      if (other.SecretFileContent.Length != 0) {
        SecretFileContent = other.SecretFileContent;
      }
      if (other.SecretPadding.Length != 0) {
        SecretPadding = other.SecretPadding;
      }
      if (other.FilePath.Length != 0) {
        FilePath = other.FilePath;
      }
      // Created is merged field by field into the existing Timestamp rather than replaced. Other's
      // seconds and nanos only win where they are non-zero.
      if (other.created_ != null) {
        if (created_ == null) {
          Created = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        Created.MergeFrom(other.Created);
      }
      // Unknown fields from both sides are kept, so nothing unrecognised is lost by merging.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop. When a field number
      // repeats, the last string or bytes value wins.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          // Unrecognised tags are stored in _unknownFields rather than dropped, so they are
          // written back on the next serialisation.
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ZenvafenFileName = input.ReadString();
            break;
          }
          case 18: {
            ResourceId = input.ReadString();
            break;
          }
          case 26: {
            ResourceType = input.ReadString();
            break;
          }
          case 34: {
            ResourceName = input.ReadString();
            break;
          }
          case 42: {
            Username = input.ReadString();
            break;
          }
          case 50: {
            ResourceNotes = input.ReadString();
            break;
          }
          case 58: {
            SecretPassword = input.ReadString();
            break;
          }
          case 66: {
            SecretNotes = input.ReadString();
            break;
          }
          case 74: {
            SecretFileContent = input.ReadBytes();
            break;
          }
          case 82: {
            SecretPadding = input.ReadString();
            break;
          }
          case 90: {
            FilePath = input.ReadString();
            break;
          }
          // A repeated field 12 merges into the Timestamp already read instead of replacing it.
          case 98: {
            if (created_ == null) {
              Created = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(Created);
            break;
          }
        }
      }
    }
  }

  #endregion

}

#endregion Designer generated code

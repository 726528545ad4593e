using Obvino.Proto;

namespace Zenvafen.App.PasswordManager.Client.Proto;

// Helpers of the messages generated from proto/ProtoFiles.

public sealed partial class ResourceData : ProtoBase<ResourceData>
{
    public DateTime? CreateDate => Created?.ToDateTime().ToLocalTime();
}

public sealed partial class Secret : ProtoBase<Secret>
{
    /// <summary>
    /// Padding is what ResourceSave writes: fewer than 50 'p' characters.
    /// </summary>
    public bool IsValidPadding() => Padding.Length < 50 && Padding.All(c => c == 'p');
}

public sealed partial class ExportedData : ProtoBase<ExportedData> { }

public sealed partial class ExportFile : ProtoBase<ExportFile> { }

public sealed partial class Attachment : ProtoBase<Attachment> { }

public sealed partial class AttachmentHeader : ProtoBase<AttachmentHeader>
{
    /// <summary>
    /// The size for people, e.g. "512 B", "1.5 KB", "2.0 MB".
    /// </summary>
    public string SizeStr()
    {
        if (FileSize < 1024) return $"{FileSize} B";
        if (FileSize < 1024 * 1024) return $"{FileSize / 1024.0:0.0} KB";
        return $"{FileSize / (1024.0 * 1024.0):0.0} MB";
    }
}

public sealed partial class AttachmentBody : ProtoBase<AttachmentBody> { }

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

/*
 * Holds one password-manager entry in memory. The text fields are read and written through
 * ResourceData, and their setters turn null into an empty string. The SecretWrapper owns the
 * secret's payload, envelope and DEK, and the flags record what still needs saving. Id and file
 * name convert both ways through the .zenvafen2 extension.
 */
using Obvino.Common.Proto.Crypto;
using Obvino.Shared.Core;
using Zenvafen.App.PasswordManager.Client.Proto;
using Zenvafen.App.PasswordManager.Client.Wrappers;
using Zenvafen.Proto;

namespace Zenvafen.App.PasswordManager.Client.Models;

/// <summary>
/// One entry: its data (stored in &lt;Id&gt;.zenvafen2), its secret's wrapper, and what has
/// changed since it was saved.
/// </summary>
public class ResourceInfo
{
    public const string FILE_EXTENSION = ".zenvafen2";

    public string Id { get; set; }
    public string ZenvafenFile { get; set; }
    public ResourceData ResourceData { get; set; }
    public SecretWrapper SecretWrapper { get; set; }

    public bool IsNew { get; set; }
    public bool IsModified { get; set; }
    public bool IsSecretModified { get; set; }
    public bool IsAssociatedDataModified { get; set; }
    public bool IsSecretOpen { get; set; }
    public List<Attachment> Attachments { get; } = new();

    public ResourceInfo()
    {
        // The wrapper receives this entry before Id or ResourceData are set.
        SecretWrapper = new SecretWrapper(PwmContext.APP_NAME, this);
    }

    public string ZenvafenFileName => Id + FILE_EXTENSION;

    public void SetIdFromZenvafenFileName(string zenvafenFileName)
    {
        // For example, "abc.zenvafen2" gives "abc", and a name without the extension is used
        // whole.
        Id = zenvafenFileName.EndsWith(FILE_EXTENSION) ? zenvafenFileName[..^FILE_EXTENSION.Length] : zenvafenFileName;
    }

    public Secret Secret => SecretWrapper.Payload;
    public ZenvafenEnvelope SecretEnvelope => SecretWrapper.ZenvafenEnvelope;
    public CryptoKey SecretDek => SecretWrapper.DEK;

    /// <summary>
    /// Protobuf string setters reject null, hence the ?? below. Unlike CreatedString, these
    /// properties throw when ResourceData is null.
    /// </summary>
    public string Name { get => ResourceData.ResourceName; set => ResourceData.ResourceName = value ?? string.Empty; }
    public string Type { get => ResourceData.ResourceType; set => ResourceData.ResourceType = value ?? string.Empty; }
    public string Username { get => ResourceData.Username; set => ResourceData.Username = value ?? string.Empty; }
    public string Notes { get => ResourceData.ResourceNotes; set => ResourceData.ResourceNotes = value ?? string.Empty; }
    public string CreatedString => SharedUtils.GetCreateDateString(ResourceData?.CreateDate);
}

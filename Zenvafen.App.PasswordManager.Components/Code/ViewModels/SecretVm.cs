/*
 * View model for the secret part of a ResourceInfo: password, secret notes, attached file bytes
 * and a file path. UpdateViewFromData copies from Secret when it is open and blanks the fields
 * otherwise. UpdateDataFromView writes back only values that differ, sets IsSecretModified for any
 * change, and copies FilePath into ResourceData. CloseSecret clears the payload through
 * SecretWrapper and refreshes the fields. Debug logging goes through View, so View must be
 * registered before UpdateDataFromView runs.
 */
namespace Zenvafen.App.PasswordManager.Components.Code.ViewModels;
using Google.Protobuf;
using MudBlazor;
using Zenvafen.App.PasswordManager.Client.Models;
using Zenvafen.App.PasswordManager.Components.Components;

public class SecretVm : ViewModel<ResourceInfo>
{
    public bool IsSecretOpen { get; set; }
    public string Password { get; set; }

    public string SecretNotes { get; set; }

    public byte[] FileContent { get; set; }

    public string FileContentMessage { get; set; }
    public string FilePath { get; set; }


    public bool IsFilePathModified { get; set; }
    public bool IsFileContentModified { get; set; }
    public bool IsFileContentAvailable { get; set; }


    /// <summary>
    /// New and Edit modes allow editing; only View mode is read-only.
    /// </summary>
    public bool IsReadOnly 
    {
        get
        {
            return IsView;
        }
    }


    /// <summary>
    /// Availability and message both come from the length: 2048 bytes gives '2,048 bytes - ...'
    /// under a culture with comma grouping, while null or empty gives false and an empty message.
    /// </summary>
    public void FileContentSet(byte[] fileContent)
    {
        FileContent = fileContent;
        IsFileContentAvailable = FileContent?.Length > 0;
        FileContentMessage = IsFileContentAvailable? FileContent.Length.ToString("N0") + " bytes - use 'Export' button to create a physical file" : string.Empty;
    }

    public override void UpdateViewFromData()
    {
        // A null Secret means the secret is closed, so the fields are cleared rather than keeping
        // values from the previous item.
        if (DataModel?.Secret == null)
        {
            IsSecretOpen = false;
            Password = string.Empty;
            SecretNotes = string.Empty;
            FileContentSet(null);
            IsFileContentModified = false;
        }
        else
        {
            IsSecretOpen = true;

            Password = DataModel.Secret.Password;
            SecretNotes = DataModel.Secret.SecretNotes;
            FileContentSet(DataModel.Secret.FileContent.ToByteArray());
            IsFileContentModified = false;
        }

        FilePath = DataModel?.ResourceData?.FilePath ?? string.Empty;
        IsFilePathModified = false;
    }

    public override void UpdateDataFromView()
    {

        this.LogDebug("SecretVm.UpdateDataFromView() - start");
        DataModel.IsSecretModified = false;
        if (DataModel?.Secret != null)
        {
            this.LogDebug("SecretVm.UpdateDataFromView() - DataModel?.Secret != null");
            if (DataModel.Secret.Password != Password)
            {
                LogDebug("putting a new DIFFERENT Password value into DataModel.Secret.Password");
                DataModel.Secret.Password = Password;
                DataModel.IsSecretModified = true;
            }
            if (DataModel.Secret.SecretNotes != SecretNotes)
            {
                LogDebug("putting a new DIFFERENT SecretNotes value into DataModel.Secret.SecretNotes");
                DataModel.Secret.SecretNotes = SecretNotes;
                DataModel.IsSecretModified = true;
            }

            ByteString newByteString;
            // The current bytes are wrapped as a ByteString so they can be compared with the
            // stored content; only a difference in content marks the secret modified.
            newByteString = ByteString.CopyFrom(FileContent);
            if (DataModel.Secret.FileContent != newByteString)
            {
                LogDebug("putting a new DIFFERENT FileContent value into DataModel.Secret.FileContent");
                DataModel.Secret.FileContent = newByteString;
                DataModel.IsSecretModified = true;
            }
        }

        string isSecretModifiedText = DataModel.IsSecretModified ? "TRUE !!!!!!!!!!!!!!!!!!!!!!!!!!!!" : "false ...";
        LogDebug("ResourceInfo.IsSecretModified = " + isSecretModifiedText);

        if (DataModel?.ResourceData != null)
        {
            this.LogDebug("SecretVm.UpdateDataFromView() - DataModel?.ResourceData != null ................");
            DataModel.ResourceData.FilePath = FilePath;
        }
    }

    public void CloseSecret()
    {
        DataModel?.SecretWrapper.ClearPayload();
        UpdateViewFromData();
    }
}

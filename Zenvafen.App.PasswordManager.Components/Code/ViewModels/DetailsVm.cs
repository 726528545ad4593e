/*
 * View model for one ResourceItem in the details pane: it mirrors the ResourceInfo name, type,
 * username and notes as editable strings and owns a SecretVm for the secret part. DataModelSet
 * binds SecretVm to the same ResourceInfo and mode, then re-renders both views. UpdateDataFromView
 * writes the strings back, flags a name or username change, and then lets SecretVm write its own
 * fields.
 */
using Zenvafen.App.PasswordManager.Client.Models;

namespace Zenvafen.App.PasswordManager.Components.Code.ViewModels;

public class DetailsVm : ViewModel<ResourceItem>
{
    public string ResourceName { get; set; }
    public string ResourceType { get; set; }

    public string Notes { get; set; }

    public string Username { get; set; }


    public bool IsNullModel
    {
        get
        {
            return DataModel?.ResourceInfo == null;
        }
    }


    public string StoredInFilePath
    {
        get
        {
            return DataModel?.ResourceInfo?.ZenvafenFile ?? string.Empty;
        }
    }

    public string StoredInFileName
    {
        get
        {
            string filePath = StoredInFilePath;
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return string.Empty;
            }
            return Path.GetFileName(filePath);
        }
    }

    public bool IsStoredInFileAvailable
    {
        get
        {
            return string.IsNullOrWhiteSpace(StoredInFilePath) == false;
        }
    }

    public SecretVm SecretVm { get; set; }

    /// <summary>
    /// DataModel is set directly rather than through DataModelSet, so the text properties stay
    /// unset until the first DataModelSet; SecretVm is still bound to the new item's ResourceInfo.
    /// </summary>
    public DetailsVm()
    {
        DataModel = new ResourceItem();
        DataModel.PrepareObjects();

        SecretVm = new SecretVm();
        SecretVm.DataModelSet(DataModel.ResourceInfo, EditMode.New);

        Mode = EditMode.New;
    }

    public override void StateChangedCascade()
    {
        View?.StateChanged();
        SecretVm?.View?.StateChanged();
    
    }

    public override void DataModelSet(ResourceItem resourceItem, EditMode mode=EditMode.View)
    {
        // The base call stores the item, keeps the previous one and fills the text fields before
        // SecretVm is rebound and the views re-render.
        base.DataModelSet(resourceItem, mode);

        SecretVm.DataModelSet(resourceItem?.ResourceInfo, mode);

        StateChangedCascade();
    }

    public override void UpdateViewFromData()
    {
        ResourceName = DataModel?.ResourceInfo?.Name ?? string.Empty;
        ResourceType = DataModel?.ResourceInfo?.Type ?? string.Empty;
        Username = DataModel?.ResourceInfo?.Username ?? string.Empty;
        Notes = DataModel?.ResourceInfo?.Notes ?? string.Empty;
    }

    public override void UpdateDataFromView()
    {

        // Only name and username count as associated data: renaming 'Mail' to 'Email' makes this
        // text non-empty and sets IsAssociatedDataModified, while a notes-only change leaves it
        // false. The comparison must run before the assignments below, which would erase the
        // difference.
        string associatedDataChanges = string.Empty;
        if (DataModel.ResourceInfo.Name != ResourceName)
        {
            associatedDataChanges += $"DataModel.ResourceInfo.Name '{DataModel.ResourceInfo.Name}' != ResourceName '{ResourceName}'";
        }
        if (DataModel.ResourceInfo.Username != Username)
        {
            associatedDataChanges += $" --- DataModel.ResourceInfo.Username '{DataModel.ResourceInfo.Username}' != Username '{Username}'";
        }

        DataModel.ResourceInfo.IsAssociatedDataModified = string.IsNullOrWhiteSpace(associatedDataChanges) == false;


        DataModel.ResourceInfo.Name = ResourceName;
        DataModel.ResourceInfo.Type = ResourceType;
        DataModel.ResourceInfo.Username = Username;
        DataModel.ResourceInfo.Notes = Notes;

        SecretVm?.UpdateDataFromView();
    }

    public string GetModeString()
    {
        switch (Mode)
        {
            case EditMode.New: return "+ Adding New";
            case EditMode.View: if (IsNullModel == false) return "Viewing"; else return "Empty";
            case EditMode.Edit: return "Editing";
        }
        return "Unknown Mode";
    }
}

namespace Zenvafen.App.PasswordManager.Components.Code.ViewModels;

public enum EditMode
{
    New, // Creating a new item
    View, // Only viewing the item, no edit
    Edit  // Modifying the item
}

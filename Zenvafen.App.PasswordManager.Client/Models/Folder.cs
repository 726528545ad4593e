using Obvino.Common.Proto.Crypto;
using Obvino.Shared.Core;
using Zenvafen.App.PasswordManager.Client.Wrappers;
using Zenvafen.Proto;

namespace Zenvafen.App.PasswordManager.Client.Models;

/// <summary>
/// A data folder: its entries, and its folder key, wrapped by the mobile app in
/// folder_key.zenvafen1.
/// </summary>
public class Folder
{
    public const string FOLDER_KEY_FILE_NAME = "folder_key.zenvafen1";

    public string FolderPath { get; set; }
    public string AppRootPath { get; set; }
    public SearchedList Searched { get; set; } = new();
    public FolderKeyWrapper FolderKeyWrapper { get; set; }
    public string ErrorMessage { get; set; }

    public bool IsError => !string.IsNullOrEmpty(ErrorMessage);
    public CryptoKey FolderKey => FolderKeyWrapper.Payload;
    public ZenvafenEnvelope FolderKeyEnvelope => FolderKeyWrapper.ZenvafenEnvelope;

    /// <summary>
    /// The folder's path below the app's root folder, so the folder key stays bound to it when the
    /// root moves.
    /// </summary>
    public string InvariantFolderPath => SharedUtils.GetInvariantFolderPath(FolderPath, AppRootPath ?? string.Empty);

    public Folder(string folderPath, string appRootPath)
    {
        FolderPath = folderPath;
        AppRootPath = appRootPath;
        FolderKeyWrapper = new FolderKeyWrapper(PwmContext.APP_NAME, this);
    }

    public string GetFolderKeyFileName() => Path.Combine(FolderPath, FOLDER_KEY_FILE_NAME);
}

/*
 * Settings bag of strings for the tunnel server, API key, data path and backup folder lists, plus
 * a confirmation flag.
 */
namespace Zenvafen.App.PasswordManager.Components.Code;
public class Settings
{
    public string TunnelServerDomain { get; set; }
    public string TunnelServerUri { get; set; }
    public string ApiKey { get; set; }
    public string DataPath { get; set; }
    public string BackupFolders { get; set; }
    public string SelectedBackupFolders { get; set; }
    public bool IsConfirmed { get; set; }

    public Settings()
    { 
    }
}

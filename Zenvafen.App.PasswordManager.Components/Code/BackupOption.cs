/*
 * One backup folder with its selection flag, error flag and result message.
 */
namespace Zenvafen.App.PasswordManager.Components.Code;

public class BackupOption
{
    public string BackupFolder { get; set; }
    public bool IsSelected { get; set; }
    public bool IsError { get; set; }
    public string ResultMessage { get; set; }
}

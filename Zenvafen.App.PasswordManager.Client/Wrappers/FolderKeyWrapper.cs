/*
 * Wraps a folder's CryptoKey as payload type "F" and binds it through associated data to the
 * folder's InvariantFolderPath, with a null path counted as empty. PwmContext creates, saves and
 * loads folder keys through this wrapper, so the same key under another invariant path gives
 * different associated data.
 */
using Obvino.Common.Proto.Crypto;
using Zenvafen.App.PasswordManager.Client.Models;
using Zenvafen.Client.Context;
using Zenvafen.Proto;
using Obvino.Proto.Zenvafen;

namespace Zenvafen.App.PasswordManager.Client.Wrappers;
public class FolderKeyWrapper : Wrapper<CryptoKey>
{
    public Folder Folder { get; set; }
    
    public FolderKeyWrapper(string appName, Folder folder) : base(appName)
    {
        Folder = folder;
    }

    public override string GetPayloadType()
    {
        return "F";
    }

    public override int GetImmutableTopLevelKey()
    {
        return 1;
    }

    public override AssociatedData2 GetAssociatedData2()
    {
        AssociatedData2 res = new()
        {
            KekName = string.Empty,
        };
        res.AssociatedDataItems.Add(new AssociatedDataItem { Key = "Folder", Value = Folder.InvariantFolderPath ?? ""});
        return res;
    }
}

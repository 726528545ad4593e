using Obvino.Common.Proto.Crypto;
using Zenvafen.App.PasswordManager.Client.Proto;
using Zenvafen.Client.Context;
using Zenvafen.Proto;
using Obvino.Proto.Zenvafen;

namespace Zenvafen.App.PasswordManager.Client.Wrappers;
public class SecretWrapper : Wrapper<Proto.Secret>
{
    public Models.ResourceInfo ResourceInfo { get; set; }
    
    public SecretWrapper(string appName, Models.ResourceInfo resourceInfo) : base(appName)
    {
        ResourceInfo = resourceInfo;
    }

    public override string GetPayloadType()
    {
        return "S";
    }

    public override bool GenerateNewDekOnModifiedPayload
    {
        get => false;
    }

    /// <summary>
    /// Items are added only for a non-blank name, username and file path, so an entry with none of
    /// them, or with no data, gets an empty item list. Editing these fields changes the data the
    /// secret envelope is bound to.
    /// </summary>
    public override AssociatedData2 GetAssociatedData2()
    {
        AssociatedData2 res = new();
        ResourceData rd = ResourceInfo?.ResourceData;
        res.KekName = string.Empty;

        if (!string.IsNullOrWhiteSpace(rd?.ResourceName))
        {
            res.AssociatedDataItems.Add(new AssociatedDataItem { Key = "Website / Resource", Value = rd.ResourceName });
        }

        if (!string.IsNullOrWhiteSpace(rd?.Username))
        {
            res.AssociatedDataItems.Add(new AssociatedDataItem { Key = "Username", Value = rd.Username });
        }
        
        if (!string.IsNullOrWhiteSpace(rd?.FilePath))
        {
            res.AssociatedDataItems.Add(new AssociatedDataItem { Key = "File", Value = rd.FilePath });
        }
        
        return res;
    }
}

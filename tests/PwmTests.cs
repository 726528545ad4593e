using Obvino.Common.Client.Cookie;
using Zenvafen.App.PasswordManager.Client;
using Zenvafen.App.PasswordManager.Client.Models;
using Zenvafen.Tunnel.Client;
using Xunit;

namespace Zenvafen.Tests;

[Collection("relay")]
public class PwmTests(RelayFixture relay)
{
    readonly string root = Directory.CreateTempSubdirectory("zenvafen-pwm-").FullName;
    PhoneUser User => user ??= new PhoneUser(Path.Combine(root, "phone"));
    PhoneUser user;

    /// <summary>
    /// A context built as the app builds it, with the folder opened as the app opens it.
    /// </summary>
    async Task<PwmContext> OpenAsync(string folderName)
    {
        var dataPath = Path.Combine(root, folderName);
        Directory.CreateDirectory(dataPath);
        var ctx = new PwmContext(User, new FileAsymKeyItemProvider { Folder = dataPath }, new FileCookieProvider(root));
        Assert.True((await ctx.InitFromConfigAsync(null, relay.Uri)).IsSuccess());
        ctx.Folder = await ctx.FolderOpen(dataPath, "", SortBy.NameAsc, root);
        Assert.False(ctx.Folder.IsError, ctx.Folder.ErrorMessage);
        return ctx;
    }

    static async Task<ResourceItem> SaveNewAsync(PwmContext ctx, string name, string username, string password)
    {
        var item = new ResourceItem();
        item.PrepareObjects();
        item.ResourceInfo.IsNew = true;
        item.ResourceInfo.Id = Guid.NewGuid().ToString();
        item.ResourceInfo.Type = "web";
        item.ResourceInfo.Name = name;
        item.ResourceInfo.Username = username;
        item.ResourceInfo.Secret.Password = password;
        var saved = await ctx.ResourceSave(ctx.Folder, item.ResourceInfo);
        Assert.True(saved.IsSuccess(), saved.Message);
        ctx.Folder.Searched.SaveResourceItem(item);
        return item;
    }

    static ResourceInfo Find(PwmContext ctx, string name) => ctx.Folder.Searched.SourceAsResourceInfos.Single(r => r.Name == name);

    [Fact]
    public async Task Entries_AreSaved_Reopened_Opened_Edited_Deleted_Exported_AndImported()
    {
        var first = await OpenAsync("main");
        Assert.True(File.Exists(first.Folder.GetFolderKeyFileName()));
        await SaveNewAsync(first, "Mail", "alice", "m41l");
        await SaveNewAsync(first, "Bank", "bob", "b4nk");

        var ctx = await OpenAsync("main");
        Assert.Equal(["Bank", "Mail"], ctx.Folder.Searched.Items.Select(i => i.ResourceItem.ResourceInfo.Name));
        var mail = Find(ctx, "Mail");
        Assert.False(mail.IsSecretOpen);
        Assert.True((await ctx.ResourceOpenSecret(ctx.Folder, mail)).IsSuccess());
        Assert.True(mail.IsSecretOpen);
        Assert.Equal("m41l", mail.Secret.Password);

        mail.Name = "Mail 2";
        mail.Secret.Password = "n3w";
        mail.IsSecretModified = true;
        Assert.True((await ctx.ResourceSave(ctx.Folder, mail)).IsSuccess());
        var bank = Find(ctx, "Bank");
        Assert.Equal(string.Empty, await ctx.ResourceDelete(ctx.Folder, bank));

        var reopened = await OpenAsync("main");
        var edited = Assert.Single(reopened.Folder.Searched.SourceAsResourceInfos);
        Assert.Equal("Mail 2", edited.Name);
        Assert.False((await reopened.ExportFolder(Path.Combine(root, "closed.export"), "pw")).IsSuccess());
        Assert.True((await reopened.ResourceOpenAllSecrets(reopened.Folder)).IsSuccess());
        Assert.Equal("n3w", edited.Secret.Password);

        var exportFile = Path.Combine(root, "main.export");
        Assert.True((await reopened.ExportFolder($"\"{exportFile}\"", "export pw")).IsSuccess());

        var other = await OpenAsync("other");
        Assert.Contains("wrong File Password", (await other.ImportFolder(exportFile, "wrong pw", root)).Message);
        var imported = await other.ImportFolder(exportFile, "export pw", root);
        Assert.Contains("Found:0, Not Found:1", imported.Message);

        var check = await OpenAsync("other");
        Assert.True((await check.ResourceOpenAllSecrets(check.Folder)).IsSuccess());
        Assert.True(check.IsEqual(edited, Assert.Single(check.Folder.Searched.SourceAsResourceInfos)));

        var again = await reopened.ImportFolder(exportFile, "export pw", root);
        Assert.Contains("Found:1, Not Found:0, Equal:1, Different:0", again.Message);
    }
}

using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Zenvafen.App.PasswordManager.Components;
using Zenvafen.App.PasswordManager.Components.Code;
using PmApp = Zenvafen.App.PasswordManager.Components.App;
using Zenvafen.Stubs.MobileApp;
using Xunit;

namespace Zenvafen.Tests;

/// <summary>
/// The password manager's pages, rendered with the services as the host registers them.
/// </summary>
[Collection("relay")]
public class PagesTests(RelayFixture relay) : IDisposable
{
    readonly List<BunitContext> sessions = new();
    readonly string home = Directory.CreateTempSubdirectory("zenvafen-pm-home-").FullName;
    readonly string phoneFolder = Directory.CreateTempSubdirectory("zenvafen-pm-phone-").FullName;

    /// <summary>
    /// A new browser session of the app.
    /// </summary>
    BunitContext NewSession()
    {
        // The app keeps its settings and data below the user's documents folder.
        Directory.CreateDirectory(Path.Combine(home, "Documents"));
        Environment.SetEnvironmentVariable("HOME", home);
        var ctx = new BunitContext();
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        Zenvafen.App.PasswordManager.Host.Program.AddPasswordManagerServices(ctx.Services);
        // bUnit puts stand-ins of its own before the host's authorization services; the real ones win.
        ctx.Services.AddTransient<IAuthorizationService, DefaultAuthorizationService>();
        ctx.Services.AddTransient<IAuthorizationPolicyProvider, DefaultAuthorizationPolicyProvider>();
        sessions.Add(ctx);
        return ctx;
    }

    public void Dispose() => sessions.ForEach(s => s.DisposeAsync().AsTask().Wait());

    /// <summary>
    /// Presses a button; the task ends when its handler has ended.
    /// </summary>
    static Task Press(IRenderedComponent<PmApp> cut, string text)
    {
        Task handler = null;
        cut.WaitForAssertion(() =>
        {
            var button = cut.FindAll("button").First(b => b.TextContent.Trim() == text && !b.HasAttribute("disabled"));
            // Started on the renderer's thread, as the browser's events are, so that the handler
            // goes on there after each await.
            handler = cut.InvokeAsync(() => button.ClickAsync(new()));
        }, Wait);
        return handler;
    }

    static void Click(IRenderedComponent<PmApp> cut, string text) => Assert.True(Press(cut, text).Wait(Wait));

    /// <summary>
    /// Presses a button whose handler asks the mobile app, scans its QR code, and waits for the handler.
    /// </summary>
    void ClickAndScan(IRenderedComponent<PmApp> cut, string text)
    {
        var handler = Press(cut, text);
        Scan(cut);
        Assert.True(handler.Wait(Wait));
    }

    /// <summary>
    /// Waits for the page to show what the assertion expects. The page is rendered again while it
    /// waits, since the tunnel's replies arrive on other threads than the renderer's.
    /// </summary>
    static void Eventually(IRenderedComponent<PmApp> cut, Action assertion)
    {
        for (var until = DateTime.UtcNow + Wait; ; Thread.Sleep(100))
        {
            cut.Render();
            try
            {
                assertion();
                return;
            }
            catch (Exception) when (DateTime.UtcNow < until)
            {
            }
        }
    }

    /// <summary>
    /// Presses a button whose handler ends with a message box, then the box's button.
    /// </summary>
    static void ClickAndAnswer(IRenderedComponent<PmApp> cut, string text, string answer)
    {
        var handler = Press(cut, text);
        Click(cut, answer);
        Assert.True(handler.Wait(Wait));
    }

    static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    string lastQr;

    /// <summary>
    /// The user scans the QR code that the app shows next with the mobile app, and waits for it.
    /// </summary>
    void Scan(IRenderedComponent<PmApp> cut)
    {
        string qr = null;
        cut.WaitForAssertion(() => Assert.NotEqual(lastQr, qr = cut.Find("a[href^='obvino://']").GetAttribute("href")), TimeSpan.FromSeconds(10));
        lastQr = qr;
        Assert.Null(new MobileApp(phoneFolder) { PollingTimeoutMs = 20000 }.RunAsync(qr["obvino://".Length..]).Result);
    }

    /// <summary>
    /// A text field of the page, by its label.
    /// </summary>
    static AngleSharp.Dom.IElement Field(IRenderedComponent<PmApp> cut, string label) =>
        cut.FindAll(".mud-input-control").First(c => c.QuerySelector("label")?.TextContent.Trim() == label).QuerySelector("input, textarea");

    static void Type(IRenderedComponent<PmApp> cut, string label, string value) => cut.WaitForAssertion(() =>
    {
        var field = Field(cut, label);
        cut.InvokeAsync(() => field.ChangeAsync(new() { Value = value })).Wait();
    }, Wait);

    string[] ListedNames(IRenderedComponent<PmApp> cut) => cut.FindAll("tbody tr").Select(r => r.Children[2].TextContent.Trim()).ToArray();

    void SaveNew(IRenderedComponent<PmApp> cut, string name, string username, string password)
    {
        Click(cut, "New");
        Type(cut, "Website / Resource", name);
        Type(cut, "Username", username);
        Type(cut, "Password", password);
        ClickAndScan(cut, "Save");
        Eventually(cut, () =>
        {
            Assert.Contains(name, ListedNames(cut));
            Assert.Contains("Viewing", cut.Find("h6").TextContent);
            Assert.Equal(name, Field(cut, "Website / Resource").GetAttribute("value"));
        });
        Settle();
    }

    /// <summary>
    /// The list's search field reports its text 300 ms after the list renders, and the search then
    /// selects the first entry; a user's next click comes after that.
    /// </summary>
    static void Settle() => Thread.Sleep(600);

    /// <summary>
    /// A new user confirms the settings with the relay's URI; the next session pairs with the
    /// mobile app while it opens the new data folder.
    /// </summary>
    (BunitContext, IRenderedComponent<PmApp>) StartAsNewUser()
    {
        var first = NewSession();
        var confirm = first.Render<PmApp>();
        confirm.WaitForAssertion(() => Assert.Contains("Confirm Settings", confirm.Markup), TimeSpan.FromSeconds(10));
        confirm.FindAll("input")[2].Change(relay.Uri);
        Click(confirm, "Save and Continue");
        var saved = first.Services.GetRequiredService<ApplicationService>();
        confirm.WaitForAssertion(() => Assert.EndsWith("/init", first.Services.GetRequiredService<NavigationManager>().Uri));
        Assert.Contains(relay.Uri, File.ReadAllText(saved.SettingsFilePath));

        var ctx = NewSession();
        var cut = ctx.Render<PmApp>();
        var phone = new MobileApp(phoneFolder) { PollingTimeoutMs = 20000 };
        string qr = null;
        cut.WaitForAssertion(() => qr = cut.Find("a[href^='obvino://']").GetAttribute("href")["obvino://".Length..], TimeSpan.FromSeconds(10));
        var run = Task.Run(() => phone.RunAsync(qr));
        cut.WaitForAssertion(() => Assert.Contains("Pairing Code from mobile app", cut.Markup), TimeSpan.FromSeconds(20));
        cut.FindAll("input").Last().Change(phone.PairingCode);
        Click(cut, "Continue");
        Assert.Null(run.Result);
        cut.WaitForAssertion(() => Assert.EndsWith("/inbox", ctx.Services.GetRequiredService<NavigationManager>().Uri), TimeSpan.FromSeconds(20));
        Settle();
        return (ctx, cut);
    }

    [Fact]
    public void ANewUser_ConfirmsSettings_PairsOnInit_AndEveryPageOpens()
    {
        var (ctx, cut) = StartAsNewUser();
        cut.WaitForAssertion(() => Assert.Contains("0 items", cut.Markup));
        var app = ctx.Services.GetRequiredService<ApplicationService>();
        Assert.True(File.Exists(app.Context.Folder.GetFolderKeyFileName()));
        // The user counts as signed in once the folder is open, and not before.
        Assert.True(ctx.Services.GetRequiredService<AuthenticationStateProvider>().GetAuthenticationStateAsync().Result.User.Identity.IsAuthenticated);
        Assert.False(NewSession().Services.GetRequiredService<AuthenticationStateProvider>().GetAuthenticationStateAsync().Result.User.Identity.IsAuthenticated);

        var nav = ctx.Services.GetRequiredService<NavigationManager>();
        foreach (var (route, text) in new[] { ("/export", "Export to File"), ("/import", "Import from File"), ("/backup", "Backup your password data"), ("/restore", "Cannot find any backup folders"),
            ("/settings", "Tunnel Server Url"), ("/about", "Zenvafen Password Manager (Dev4)"), ("/demo", "Upload Files"), ("/zzz", "MudBlazor is"), ("/sentbox", "resourceboxview"), ("/NewMessage", "resourceboxview"), ("/", "0 items") })
        {
            nav.NavigateTo(route);
            cut.WaitForAssertion(() => Assert.Contains(text, cut.Markup, StringComparison.OrdinalIgnoreCase));
        }

        // A new session opened on /settings goes through the start-up page first.
        var again = NewSession();
        var browser = new BrowserNavigation(again, "/settings");
        again.Services.AddSingleton<NavigationManager>(browser);
        var settings = again.Render<PmApp>();
        Scan(settings);
        settings.WaitForAssertion(() => Assert.EndsWith("/inbox", browser.Uri), Wait);
        browser.NavigateTo("/settings");
        settings.WaitForAssertion(() => Assert.Contains("Tunnel Server Url", settings.Markup), Wait);
    }

    /// <summary>
    /// Navigation as the browser reports it: after the render that asked for it.
    /// </summary>
    class BrowserNavigation : NavigationManager
    {
        readonly BunitContext session;

        public BrowserNavigation(BunitContext session, string path)
        {
            this.session = session;
            Initialize("http://localhost/", "http://localhost" + path);
        }

        protected override void NavigateToCore(string uri, NavigationOptions options) => Task.Run(() => session.Renderer.Dispatcher.InvokeAsync(() =>
        {
            Uri = ToAbsoluteUri(uri).ToString();
            NotifyLocationChanged(false);
        }));
    }

    [Fact]
    public void Entries_AreListed_Searched_Sorted_Shown_Edited_AndDeleted()
    {
        var (ctx, cut) = StartAsNewUser();
        SaveNew(cut, "Mail", "alice", "m41l");
        SaveNew(cut, "Bank", "bob", "b4nk");
        Assert.Equal(["Bank", "Mail"], ListedNames(cut).OrderBy(n => n));

        // search
        cut.Find(".mud-table-toolbar input, input[type='text']").Input("bo");
        cut.WaitForAssertion(() => Assert.Equal(["Bank"], ListedNames(cut)));
        cut.Find("input[type='text']").Input("(");
        cut.WaitForAssertion(() => Assert.Contains("0 items", cut.Markup));
        cut.Find("input[type='text']").Input("");
        cut.WaitForAssertion(() => Assert.Equal(2, ListedNames(cut).Length));

        // sort
        foreach (var (item, first) in new[] { ("Name Asc", "Bank"), ("Name Desc", "Mail") })
        {
            Click(cut, ctx.Services.GetRequiredService<ApplicationService>().GetSortText(ctx.Services.GetRequiredService<ApplicationService>().Context.Folder.Searched.Criteria.SortBy));
            cut.WaitForAssertion(() => cut.FindAll(".mud-menu-item").First(i => i.TextContent.Trim() == item).Click());
            cut.WaitForAssertion(() => Assert.Equal(first, ListedNames(cut)[0]));
        }

        // show, edit, cancel, delete
        cut.FindAll("tbody tr").First(r => r.TextContent.Contains("Bank")).Click();
        cut.WaitForAssertion(() => Assert.Equal("bob", Field(cut, "Username").GetAttribute("value")));
        Click(cut, "Edit");
        Type(cut, "Username", "bobby");
        Click(cut, "Cancel");
        cut.WaitForAssertion(() => Assert.Equal("bob", Field(cut, "Username").GetAttribute("value")));
        Click(cut, "Edit");
        Type(cut, "Website / Resource", "Bank 2");
        ClickAndScan(cut, "Save");
        cut.WaitForAssertion(() => Assert.Contains("Bank 2", ListedNames(cut)), Wait);
        ClickAndAnswer(cut, "Delete", "Yes");
        cut.WaitForAssertion(() => Assert.Equal(["Mail"], ListedNames(cut)), Wait);
        Assert.Single(Directory.GetFiles(ctx.Services.GetRequiredService<ApplicationService>().Context.Folder.FolderPath, "*.zenvafen2"));
    }

    [Fact]
    public void Secret_IsShown_Hidden_Generated_ImportedFromAndExportedToAFile()
    {
        var (ctx, cut) = StartAsNewUser();
        SaveNew(cut, "Mail", "alice", "m41l");
        ClickAndScan(cut, "Reload");
        cut.WaitForAssertion(() => cut.FindAll("tbody tr").First(r => r.TextContent.Contains("Mail")).Click(), Wait);
        cut.WaitForAssertion(() => Assert.Contains("Password - HIDDEN", cut.Markup), Wait);

        ClickAndScan(cut, "Show");
        cut.WaitForAssertion(() => Assert.Equal("m41l", Field(cut, "Password").GetAttribute("value")), Wait);
        Click(cut, "Hide");
        cut.WaitForAssertion(() => Assert.Contains("Password - HIDDEN", cut.Markup));

        ClickAndScan(cut, "Show");
        Click(cut, "Edit");
        cut.WaitForAssertion(() => Field(cut, "Password").ParentElement.ParentElement.QuerySelector("button").Click(), Wait);
        var generated = Field(cut, "Password").GetAttribute("value");
        Assert.Equal(20, generated.Length);

        var source = Path.Combine(phoneFolder, "key.pem");
        File.WriteAllText(source, "-----BEGIN KEY-----");
        Type(cut, "File Path", source);
        ClickAndAnswer(cut, "Import", "OK");
        var target = Path.Combine(phoneFolder, "exported.pem");
        Type(cut, "File Path", target);
        ClickAndAnswer(cut, "Export", "OK");
        Assert.Equal("-----BEGIN KEY-----", File.ReadAllText(target));
        // The file path is associated data of the secret, so the mobile app wraps its key again.
        ClickAndScan(cut, "Save");
        cut.WaitForAssertion(() => Assert.Contains("Viewing", cut.Markup), Wait);

        ClickAndScan(cut, "Reload");
        cut.WaitForAssertion(() => cut.FindAll("tbody tr").First(r => r.TextContent.Contains("Mail")).Click(), Wait);
        ClickAndScan(cut, "Show");
        cut.WaitForAssertion(() => Assert.Equal(generated, Field(cut, "Password").GetAttribute("value")), Wait);
        Assert.Contains("19 bytes", Field(cut, "File Content").GetAttribute("value") ?? Field(cut, "File Content").TextContent);
    }

    /// <summary>
    /// Presses a button whose handler shows a message box, checks the box's text, and answers it.
    /// </summary>
    static void ClickAndRead(IRenderedComponent<PmApp> cut, string text, string expected)
    {
        var handler = Press(cut, text);
        cut.WaitForAssertion(() => Assert.Contains(expected, cut.Find(".mud-dialog").TextContent), Wait);
        Click(cut, "OK");
        Assert.True(handler.Wait(Wait));
    }

    /// <summary>
    /// Chooses an item of the layout's menu (the button at the end of the app bar).
    /// </summary>
    static Task Menu(IRenderedComponent<PmApp> cut, string item)
    {
        cut.InvokeAsync(() => cut.FindAll(".mud-appbar button").Last().ClickAsync(new())).Wait();
        Task handler = null;
        cut.WaitForAssertion(() =>
        {
            var menuItem = cut.FindAll(".mud-menu-item").First(i => i.TextContent.Trim() == item);
            handler = cut.InvokeAsync(() => menuItem.ClickAsync(new()));
        }, Wait);
        return handler;
    }

    [Fact]
    public void Folder_IsExported_OnlyWithOpenSecrets_AndImported_WithItsPassword()
    {
        var (ctx, cut) = StartAsNewUser();
        SaveNew(cut, "Mail", "alice", "m41l");
        SaveNew(cut, "Bank", "bob", "b4nk");
        var nav = ctx.Services.GetRequiredService<NavigationManager>();
        ClickAndScan(cut, "Reload");

        Assert.True(Menu(cut, "Export").Wait(Wait));
        var exportFile = Path.Combine(phoneFolder, "main.export");
        Type(cut, "Export File", exportFile);
        Type(cut, "File Password", "pw 1234");
        ClickAndRead(cut, "Export", "secret is NOT open");
        Assert.False(File.Exists(exportFile));

        var opening = Menu(cut, "Open All Secrets");
        Scan(cut);
        cut.WaitForAssertion(() => Assert.Contains("Successfully opened all secrets", cut.Find(".mud-dialog").TextContent), Wait);
        Click(cut, "OK");
        Assert.True(opening.Wait(Wait));
        ClickAndRead(cut, "Export", "Export completed successfully");
        Assert.True(File.Exists(exportFile));

        // An entry deleted since the export comes back; the one kept is found equal.
        nav.NavigateTo("/inbox");
        cut.WaitForAssertion(() => cut.FindAll("tbody tr").First(r => r.TextContent.Contains("Bank")).Click(), Wait);
        ClickAndAnswer(cut, "Delete", "Yes");
        cut.WaitForAssertion(() => Assert.Equal(["Mail"], ListedNames(cut)), Wait);

        // An import whose new folder key the user cancels at its QR code changes no file.
        Assert.True(Menu(cut, "Import").Wait(Wait));
        Type(cut, "Export File", exportFile);
        Type(cut, "File Password", "pw 1234");
        var cancelled = Press(cut, "Import");
        Scan(cut);
        cut.WaitForAssertion(() => Assert.NotEqual(lastQr, cut.Find("a[href^='obvino://']").GetAttribute("href")), Wait);
        Click(cut, "Cancel");
        cut.WaitForAssertion(() => Assert.Contains("Error", cut.Find(".mud-dialog").TextContent), Wait);
        Click(cut, "OK");
        Assert.True(cancelled.Wait(Wait));
        // The folder keeps its key: an entry saved now still opens after a reload.
        nav.NavigateTo("/inbox");
        SaveNew(cut, "Shop", "carol", "5h0p");
        ClickAndScan(cut, "Reload");
        Eventually(cut, () => Assert.Equal(["Mail", "Shop"], ListedNames(cut).OrderBy(n => n)));

        var reopening = Menu(cut, "Open All Secrets");
        Scan(cut);
        cut.WaitForAssertion(() => Assert.Contains("Successfully opened all secrets", cut.Find(".mud-dialog").TextContent), Wait);
        Click(cut, "OK");
        Assert.True(reopening.Wait(Wait));
        Assert.True(Menu(cut, "Import").Wait(Wait));
        Type(cut, "Export File", exportFile);
        Type(cut, "File Password", "pw 1234");
        var importing = Press(cut, "Import");
        Scan(cut);
        Scan(cut);
        cut.WaitForAssertion(() => Assert.Contains("Found:1, Not Found:1, Equal:1, Different:0", cut.Find(".mud-dialog").TextContent), Wait);
        Click(cut, "OK");
        Assert.True(importing.Wait(Wait));
        nav.NavigateTo("/inbox");
        Eventually(cut, () => Assert.Equal(["Bank", "Mail", "Shop"], ListedNames(cut).OrderBy(n => n)));
    }

    [Fact]
    public void Settings_AreShownAndSaved_DataIsBackedUp_AndRestored()
    {
        var (ctx, cut) = StartAsNewUser();
        SaveNew(cut, "Mail", "alice", "m41l");
        var app = ctx.Services.GetRequiredService<ApplicationService>();
        var first = Path.Combine(home, "backup-1");
        var second = Path.Combine(home, "backup-2");
        Directory.CreateDirectory(first);
        Directory.CreateDirectory(second);
        // The user lists the backup destinations in the settings file.
        app.Settings.BackupFolders = first + ";" + second;
        app.Settings.SelectedBackupFolders = first;

        var nav = ctx.Services.GetRequiredService<NavigationManager>();
        nav.NavigateTo("/settings");
        cut.WaitForAssertion(() => Assert.Contains(app.SettingsFilePath, cut.Markup));
        Assert.Equal(relay.Uri, Field(cut, "Tunnel Server Url").GetAttribute("value"));
        Click(cut, "Cancel");
        Assert.Contains("backup-2", File.ReadAllText(app.SettingsFilePath));

        nav.NavigateTo("/backup");
        bool[] Checked() => cut.FindAll("tbody tr").Select(r => r.QuerySelector("input[type='checkbox']").HasAttribute("checked")).ToArray();
        cut.WaitForAssertion(() => Assert.Equal([true, false], Checked()));
        cut.InvokeAsync(() => cut.FindAll("tbody tr")[1].ClickAsync(new())).Wait();
        cut.WaitForAssertion(() => Assert.Equal([true, true], Checked()));
        ClickAndRead(cut, "Backup", "Backup - Success");
        var backups = new[] { first, second }.Select(d => Assert.Single(Directory.GetDirectories(d))).ToArray();
        Assert.All(backups, b => Assert.Single(Directory.GetFiles(b, "*.zenvafen2")));

        // A backup whose file can't be read fails to restore, and the data stays as it was.
        var broken = Directory.CreateDirectory(Path.Combine(first, "broken")).FullName;
        File.CreateSymbolicLink(Path.Combine(broken, "gone.zenvafen2"), Path.Combine(broken, "missing"));
        nav.NavigateTo("/restore");
        cut.WaitForAssertion(() => cut.InvokeAsync(() => cut.FindAll("tbody tr").First(r => r.TextContent.Contains(broken)).ClickAsync(new())).Wait());
        ClickAndRead(cut, "Restore", "Restore Failed");
        Assert.True(File.Exists(app.Context.Folder.GetFolderKeyFileName()));

        File.Delete(Directory.GetFiles(app.Settings.DataPath, "*.zenvafen2").Single());
        cut.WaitForAssertion(() => cut.InvokeAsync(() => cut.FindAll("tbody tr").First(r => r.TextContent.Contains(backups[0])).ClickAsync(new())).Wait());
        var restoring = Press(cut, "Restore");
        cut.WaitForAssertion(() => Assert.Contains("Successfully restored", cut.Find(".mud-dialog").TextContent), Wait);
        Click(cut, "OK");
        Scan(cut);
        Assert.True(restoring.Wait(Wait));
        Eventually(cut, () => Assert.Equal(["Mail"], ListedNames(cut)));
    }
}

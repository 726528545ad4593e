using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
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

    static void Click(IRenderedComponent<PmApp> cut, string text) => cut.FindAll("button").First(b => b.TextContent.Trim() == text).Click();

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
        return (ctx, cut);
    }

    [Fact]
    public void ANewUser_ConfirmsSettings_PairsOnInit_AndEveryPageOpens()
    {
        var (ctx, cut) = StartAsNewUser();
        cut.WaitForAssertion(() => Assert.Contains("0 items", cut.Markup));
        var app = ctx.Services.GetRequiredService<ApplicationService>();
        Assert.True(File.Exists(app.Context.Folder.GetFolderKeyFileName()));

        var nav = ctx.Services.GetRequiredService<NavigationManager>();
        foreach (var (route, text) in new[] { ("/export", "Export to File"), ("/import", "Import from File"), ("/backup", "Backup your password data"), ("/restore", "Cannot find any backup folders"),
            ("/settings", "Tunnel Server Url"), ("/demo", "Upload Files"), ("/zzz", "MudBlazor is"), ("/sentbox", "resourceboxview"), ("/NewMessage", "resourceboxview"), ("/", "0 items") })
        {
            nav.NavigateTo(route);
            cut.WaitForAssertion(() => Assert.Contains(text, cut.Markup, StringComparison.OrdinalIgnoreCase));
        }
    }
}

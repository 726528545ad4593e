using Microsoft.AspNetCore.Builder;
using Obvino.Common.Client.UI;
using Obvino.Models.Http;
using Zenvafen.Stubs.MobileApp;
using Xunit;

namespace Zenvafen.Tests;

/// <summary>
/// The tunnel relay stand-in, started once on a free loopback port.
/// </summary>
public sealed class RelayFixture : IAsyncLifetime
{
    WebApplication app;
    public string Uri { get; private set; }

    public async Task InitializeAsync()
    {
        app = Zenvafen.Stubs.TunnelRelay.Program.Build(["--urls", "http://127.0.0.1:0"]);
        await app.StartAsync();
        Uri = app.Urls.First() + "/";
    }

    public async Task DisposeAsync() => await app.DisposeAsync();
}

[CollectionDefinition("relay")]
public class RelayCollection : ICollectionFixture<RelayFixture> { }

/// <summary>
/// The user at the screen: each QR code shown is scanned by the mobile app stand-in, and the
/// pairing code it shows is typed in (or WrongCode, when set).
/// </summary>
public class PhoneUser : IUserInteraction
{
    public MobileApp Phone { get; }
    public string WrongCode { get; set; }
    public int PairingCount { get; private set; }

    public PhoneUser(string phoneFolder)
    {
        Phone = new MobileApp(phoneFolder) { PollingTimeoutMs = 15000 };
    }

    public Task ShowQrCodeWindowAsync(string sessionId, string qrString)
    {
        _ = Task.Run(() => Phone.RunAsync(qrString));
        return Task.CompletedTask;
    }

    public Task<HttpResponseModel<StringResponse>> GetUserInputAsync(string inputContext)
    {
        PairingCount++;
        return Task.FromResult(new HttpResponseModel<StringResponse> { Data = new StringResponse { StringValue = WrongCode ?? Phone.PairingCode } });
    }

    public void ShowQrCodeWindow(string sessionId, string qrString) => ShowQrCodeWindowAsync(sessionId, qrString);
    public void ShowUsernameWindow(Action<string> continueWithUsername) { }
    public void HideQrCodeWindow(string sessionId) { }
    public void ShowMessageWindow(string title) { }
    public void ShowMessage(string message) { }
    public void ShowError(string message) { }
    public void HideMessageWindow() { }
    public void SetDescription(string title, string subtitle) { }
    public void SetTunnelServiceUri(string tunnelServiceUri) { }
}

/*
 * Integration tests that drive ClientContext through a relay provided by RelayFixture, with
 * PhoneUser standing in for the phone that approves pairings and key operations. Each test gets a
 * fresh temporary directory for keys and cookies. Contexts created within one test share that
 * directory, so a later context reuses the keys and pairing of an earlier one. Each context is
 * initialised from configuration first, then WrapKeyAsync or UnwrapKeyAsync runs with associated
 * data. PhoneUser records how many pairings it made.
 */
using System.Net;
using System.Net.Sockets;
using Obvino.Common.Client.Cookie;
using Obvino.Common.Crypto;
using Obvino.Proto;
using Obvino.Proto.Zenvafen;
using Zenvafen.Client.Context;
using Zenvafen.Discovery.Client;
using Zenvafen.Proto;
using Zenvafen.Tunnel.Client;
using Xunit;

namespace Zenvafen.Tests;

[Collection("relay")]
public class TunnelTests(RelayFixture relay)
{
    /// <summary>
    /// xUnit builds a new instance for every test, so no two tests share this directory.
    /// </summary>
    readonly string dir = Directory.CreateTempSubdirectory("zenvafen-tunnel-").FullName;

    async Task<ClientContext> NewContextAsync(PhoneUser user, string domain = null, string tunnelServiceUri = null)
    {
        // Keys live in a "keys" subfolder and cookies in the directory itself.
        var ctx = new ClientContext("TUNNEL TEST", user, new FileAsymKeyItemProvider(Path.Combine(dir, "keys")), new FileCookieProvider(dir));
        // With no explicit tunnel URI, the fixture's relay is used.
        Assert.True((await ctx.InitFromConfigAsync(domain, tunnelServiceUri ?? relay.Uri)).IsSuccess());
        return ctx;
    }

    static AssociatedDataDek Ad(string title)
    {
        // Only the title varies, so a test can change the associated data and nothing else.
        var ad = new AssociatedDataDek { AppName = "TUNNEL TEST", DekId = "dek-1", TopLevelKey = 1 };
        ad.AssociatedDataItems.Add(new AssociatedDataItem { Key = "File Title", Value = title });
        return ad;
    }

    [Fact]
    public async Task ADomain_LeadsToTheRelay_ThroughItsWellKnownConfiguration()
    {
        var user = new PhoneUser(Path.Combine(dir, "phone"));
        // The direct tunnel URI points at a loopback port where nothing answers, so success shows
        // that the relay was reached through the domain's configuration.
        var ctx = await NewContextAsync(user, new Uri(relay.Uri).Authority, "http://127.0.0.1:9/nowhere/");
        var wrapped = await ctx.WrapKeyAsync(CryptoUtils.GetRandomSymKey(), Ad("x"));
        Assert.True(wrapped.IsSuccess(), wrapped.Message);
        Assert.Equal(1, user.PairingCount);
    }

    [Fact]
    public async Task ADomainThatDidNotAnswer_IsAskedAgainLater()
    {
        // Binding to port 0 gets a free port, and stopping at once leaves nothing listening there,
        // so the first lookup fails.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var domain = $"127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();
        var discovery = new DiscoveryClient();
        Assert.True((await discovery.GetDomainZenvafenConfigurationAsync(domain)).IsError());

        // The same port now serves a relay, and the second lookup succeeds, so the failed lookup
        // was not kept.
        await using var relayOnThatPort = Zenvafen.Stubs.TunnelRelay.Program.Build(["--urls", $"http://{domain}"]);
        await relayOnThatPort.StartAsync();
        Assert.True((await discovery.GetDomainZenvafenConfigurationAsync(domain)).IsSuccess());
    }

    [Fact]
    public void ASwitchRequest_InTheSymmetricLayerOnly_IsRead()
    {
        // Only the symmetric layer is set, and that alone is enough to detect the switch request.
        var msg = new MsgHelper { TypedMessageSym = TypedMessage.Create(TunnelMessageType.SWITCH_PUBKEY_REQUESTED, StringObject.CreateWithString("key-1")) };
        Assert.True(msg.IsSwitchRequested);
        Assert.Equal("key-1", msg.GetSwitchPubKeyRequest());
    }

    [Fact]
    public async Task AWrongPairingCode_IsRefused()
    {
        var user = new PhoneUser(Path.Combine(dir, "phone")) { WrongCode = "XXX" };
        var result = await (await NewContextAsync(user)).WrapKeyAsync(CryptoUtils.GetRandomSymKey(), Ad("x"));
        Assert.True(result.IsError());
        Assert.Contains("Invalid Pairing Code", result.Message);
    }

    [Fact]
    public async Task ChangedAssociatedData_IsRefusedByThePhone()
    {
        var user = new PhoneUser(Path.Combine(dir, "phone"));
        var wrapped = await (await NewContextAsync(user)).WrapKeyAsync(CryptoUtils.GetRandomSymKey(), Ad("Before"));
        Assert.True(wrapped.IsSuccess(), wrapped.Message);

        // A fresh context on the same directory reuses the keys, and only the title differs from
        // wrapping time.
        var result = await (await NewContextAsync(user)).UnwrapKeyAsync(wrapped.Data.Items[0].WrappedKey, Ad("After"));
        Assert.True(result.IsError());
    }

    [Fact]
    public async Task APhoneWithAnotherKey_AsksToSwitch_ThenPairsAgain()
    {
        var user = new PhoneUser(Path.Combine(dir, "phone"));
        Assert.True((await (await NewContextAsync(user)).WrapKeyAsync(CryptoUtils.GetRandomSymKey(), Ad("x"))).IsSuccess());

        var otherPhone = new PhoneUser(Path.Combine(dir, "other-phone"));
        // The other phone has its own directory and so its own key. Success with a single pairing
        // shows that it asked to switch and then paired again.
        var result = await (await NewContextAsync(otherPhone)).WrapKeyAsync(CryptoUtils.GetRandomSymKey(), Ad("x"));
        Assert.True(result.IsSuccess(), result.Message);
        Assert.Equal(1, otherPhone.PairingCount);
    }
}

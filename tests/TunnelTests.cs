using Google.Protobuf;
using Obvino.Common.Client.Cookie;
using Obvino.Common.Crypto;
using Obvino.Proto.Zenvafen;
using Zenvafen.Client.Context;
using Zenvafen.Proto;
using Zenvafen.Proto.Api;
using Zenvafen.Tunnel.Client;
using Xunit;

namespace Zenvafen.Tests;

[Collection("relay")]
public class TunnelTests(RelayFixture relay)
{
    readonly string dir = Directory.CreateTempSubdirectory("zenvafen-tunnel-").FullName;

    async Task<ClientContext> NewContextAsync(PhoneUser user)
    {
        var ctx = new ClientContext("TUNNEL TEST", user, new FileAsymKeyItemProvider(Path.Combine(dir, "keys")), new FileCookieProvider(dir));
        Assert.True((await ctx.InitFromConfigAsync(null, relay.Uri)).IsSuccess());
        return ctx;
    }

    static AssociatedDataDek Ad(string title)
    {
        var ad = new AssociatedDataDek { AppName = "TUNNEL TEST", DekId = "dek-1", TopLevelKey = 1 };
        ad.AssociatedDataItems.Add(new AssociatedDataItem { Key = "File Title", Value = title });
        return ad;
    }

    [Fact]
    public async Task Pairs_WrapsAKey_ThenUnwrapsItLaterWithTheStoredPairing_AndKeyOpRoundTrips()
    {
        var user = new PhoneUser(Path.Combine(dir, "phone"));
        var dek = CryptoUtils.GetRandomSymKey();

        var wrapped = await (await NewContextAsync(user)).WrapKeyAsync(dek, Ad("My secrets"));
        Assert.True(wrapped.IsSuccess(), wrapped.Message);
        Assert.Equal(1, user.PairingCount);
        var wrappedKey = wrapped.Data.Items[0].WrappedKey;
        Assert.Equal("My secrets", wrappedKey.GetAssociatedDataDek().AssociatedDataItems[0].Value);

        var later = await NewContextAsync(user);
        var unwrapped = await later.UnwrapKeyAsync(wrappedKey, Ad("My secrets"));
        Assert.True(unwrapped.IsSuccess(), unwrapped.Message);
        Assert.Equal(dek, unwrapped.Data.Items[0].UnwrappedKey);
        Assert.Equal(1, user.PairingCount);

        var ad2 = new AssociatedData2 { KekName = "" };
        var encrypt = new KeyOpRequest { AppName = "TUNNEL TEST" };
        encrypt.Items.Add(new KeyOpRequestItem { KeyOp = KeyOp.Encrypt, NewAssociatedDataBytes = ad2.ToByteString(), NewKeyRequest = true });
        var encrypted = (await later.KeyOpAsync(encrypt)).Data.Items[0];
        Assert.False(encrypted.IsError());
        Assert.Equal("TUNNEL TEST", IdentityData.Create(encrypted.IdentityDataBytes).AppName);

        var decrypt = new KeyOpRequest { AppName = "TUNNEL TEST" };
        decrypt.Items.Add(new KeyOpRequestItem { KeyOp = KeyOp.Decrypt, IdentityDataBytes = encrypted.IdentityDataBytes, OldAssociatedDataBytes = encrypted.NewAssociatedDataBytes, OldWrappedKey = encrypted.NewWrappedKey, OldKeyRequest = true });
        var decrypted = await later.KeyOpAsync(decrypt);
        Assert.Equal(encrypted.NewUnwrappedKey, decrypted.Data.Items[0].OldUnwrappedKey);

        var tampered = decrypt.Clone();
        tampered.Items[0].OldAssociatedDataBytes = new AssociatedData2 { KekName = "other" }.ToByteString();
        var refused = await later.KeyOpAsync(tampered);
        Assert.True(refused.Data.Items[0].IsError());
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

        var result = await (await NewContextAsync(user)).UnwrapKeyAsync(wrapped.Data.Items[0].WrappedKey, Ad("After"));
        Assert.True(result.IsError());
        Assert.Contains("Associated data differs", await user.Runs.Last());
    }

    [Fact]
    public async Task APhoneWithAnotherKey_AsksToSwitch_ThenPairsAgain()
    {
        var user = new PhoneUser(Path.Combine(dir, "phone"));
        Assert.True((await (await NewContextAsync(user)).WrapKeyAsync(CryptoUtils.GetRandomSymKey(), Ad("x"))).IsSuccess());

        var otherPhone = new PhoneUser(Path.Combine(dir, "other-phone"));
        var result = await (await NewContextAsync(otherPhone)).WrapKeyAsync(CryptoUtils.GetRandomSymKey(), Ad("x"));
        Assert.True(result.IsSuccess(), result.Message);
        Assert.Equal(1, otherPhone.PairingCount);
    }
}

/*
 * Tests the client models: escaping and parsing in KeyString QR strings, whether a cleared cookie
 * persists in the file cookie provider, how Folder relativises paths and how ResponseModel reads
 * its status. Each test builds its own objects. The cookie test uses a fresh temporary directory.
 */
using Obvino.Common.Client.Cookie;
using Obvino.Models.Http;
using Zenvafen.App.PasswordManager.Client.Models;
using Zenvafen.Shared.Data;
using Xunit;

namespace Zenvafen.Tests;

public class ModelsTests
{
    [Fact]
    public void KeyString_RoundTripsValuesThatNeedEscaping()
    {
        // The value holds every QR delimiter plus a space and "%", so all of them must be escaped.
        var ks = new KeyString { KeyType = KeyString.KEY_TYPE_ZENVAFEN, WrappedKey = "a+b/c=d&e=f g%" };
        var qr = ks.ToQrString();

        Assert.DoesNotContain(" ", qr);
        // Exactly two pairs, so the escaped "&" inside the value does not split it.
        Assert.Equal(2, qr.Split('&').Length);
        var parsed = KeyString.Create(qr);
        Assert.True(parsed.IsValidCmd);
        Assert.Equal("a+b/c=d&e=f g%", parsed.WrappedKey);
        Assert.Equal(KeyString.KEY_TYPE_ZENVAFEN, parsed.KeyType);
    }

    [Fact]
    public void QrParse_RejectsNonAsciiPartsWithoutEqualsAndRepeatedKeys()
    {
        // Keys are compared without regard to case, so a key that repeats in another case is
        // rejected.
        Assert.False(KeyString.Create("keytype=zenvafen&KeyType=other").IsValidCmd);
        Assert.False(KeyString.Create("keytype=zenvafen&wrappedkey=\u00e9").IsValidCmd);
        var missing = KeyString.Create("keytype=zenvafen&wrappedkey");
        Assert.False(missing.IsValidCmd);
        Assert.Contains("wrappedkey", missing.Error);
    }

    [Fact]
    public void ACookieClearedByANewProvider_StaysCleared()
    {
        var dir = Directory.CreateTempSubdirectory("zenvafen-cookie-").FullName;
        // Three separate providers on one directory mean the clearing must reach the files, not
        // just memory.
        new FileCookieProvider(dir).SetCookie("relay.test", "abc");
        new FileCookieProvider(dir).SetCookie("relay.test", null);
        Assert.True(string.IsNullOrEmpty(new FileCookieProvider(dir).GetCookie("relay.test")));
    }

    [Fact]
    public void AFolderOutsideTheAppRoot_KeepsItsWholePath()
    {
        Assert.Equal("/main", new Folder("/data/app/main", "/data/app").InvariantFolderPath);
        // The root must match whole path segments, so "/data/apple" is not under "/data/app".
        Assert.Equal("/data/apple", new Folder("/data/apple", "/data/app").InvariantFolderPath);
    }

    [Theory]
    [InlineData("", true, false)]
    [InlineData("ERROR", false, true)]
    [InlineData("TIMEOUT", true, true)]
    public void ResponseStatus_DecidesSuccessAndError(string status, bool success, bool error)
    {
        var r = new ResponseModel { Status = status };
        Assert.Equal(success, r.IsSuccess());
        Assert.Equal(error, r.IsError());
    }
}

using Obvino.Models.Http;
using Zenvafen.Shared.Data;
using Xunit;

namespace Zenvafen.Tests;

public class ModelsTests
{
    [Fact]
    public void KeyString_RoundTripsValuesThatNeedEscaping()
    {
        var ks = new KeyString { KeyType = KeyString.KEY_TYPE_ZENVAFEN, WrappedKey = "a+b/c=d&e=f g%" };
        var qr = ks.ToQrString();

        Assert.DoesNotContain(" ", qr);
        Assert.Equal(2, qr.Split('&').Length);
        var parsed = KeyString.Create(qr);
        Assert.True(parsed.IsValidCmd);
        Assert.Equal("a+b/c=d&e=f g%", parsed.WrappedKey);
        Assert.Equal(KeyString.KEY_TYPE_ZENVAFEN, parsed.KeyType);
    }

    [Fact]
    public void QrParse_RejectsNonAsciiAndPartsWithoutEquals()
    {
        Assert.False(KeyString.Create("keytype=zenvafen&wrappedkey=\u00e9").IsValidCmd);
        var missing = KeyString.Create("keytype=zenvafen&wrappedkey");
        Assert.False(missing.IsValidCmd);
        Assert.Contains("wrappedkey", missing.Error);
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

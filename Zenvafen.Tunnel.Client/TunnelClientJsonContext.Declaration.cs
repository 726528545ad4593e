using Obvino.Common.Http;
using Zenvafen.Tunnel.Shared.Models;
using System.Text.Json.Serialization;

namespace Zenvafen.Tunnel.Client
{
    [JsonSourceGenerationOptions(WriteIndented = true)]
    [JsonSerializable(typeof(Zenvafen.Tunnel.Shared.Models.MessageSendPollRequest))]
    [JsonSerializable(typeof(Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse))]
    [JsonSerializable(typeof(Obvino.Common.Http.HttpResponseModel<Zenvafen.Tunnel.Shared.Models.MessageSendPollResponse>))]
    [JsonSerializable(typeof(Obvino.Common.Http.ResponseModelBase))]
    public partial class TunnelClientJsonContext : JsonSerializerContext
    {
    }
}

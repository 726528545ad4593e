// STAND-IN for the ZENVAFEN tunnel relay server, which is not part of this project. A small
// in-memory relay: it queues each direction (CA2MA, MA2CA) of a tunnel, keyed by TunnelHashId, and
// long-polls for the other side's message. Start: dotnet run --project stubs/TunnelRelay --urls http://127.0.0.1:5080
using System.Collections.Concurrent;
using Obvino.Models.Http;
using Zenvafen.Tunnel.Shared;
using Zenvafen.Tunnel.Shared.Models;

namespace Zenvafen.Stubs.TunnelRelay;

public class Program
{
    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();
        var relay = new Relay();
        app.MapPost("api/ZenvafenTunnel/MessageSendPoll", (MessageSendPollRequest request) => relay.MessageSendPollAsync(request));
        app.MapGet("api/ZenvafenTunnel/Test", () => new { Status = "", Data = new { Value = "ZENVAFEN tunnel relay stand-in" } });
        // Domain discovery: the relay's own URI, as plain text.
        app.MapGet("/.well-known/zenvafen-configuration", (HttpRequest r) => $"{r.Scheme}://{r.Host}/");
        return app;
    }
}

public class Relay
{
    /// <summary>
    /// The latest message of one direction, and a signal that completes when the next one arrives.
    /// </summary>
    class Direction
    {
        public string Message;
        public int MessageNumber;
        public string MessageProtocolVersion;
        public TaskCompletionSource Arrived = new(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    class Tunnel
    {
        public byte[] ClientPubKeyBytes;
        public readonly Direction CaToMa = new(), MaToCa = new();
    }

    readonly ConcurrentDictionary<string, Tunnel> tunnels = new();

    public async Task<HttpResponseModel<MessageSendPollResponse>> MessageSendPollAsync(MessageSendPollRequest request)
    {
        var response = new HttpResponseModel<MessageSendPollResponse>
        {
            Data = new MessageSendPollResponse { ServerProtocolVersion = ZenvafenTunnelProtocol.ServerProtocolVersion }
        };
        if (string.IsNullOrWhiteSpace(request.TunnelHashId))
        {
            response.SetError("TunnelHashId is required");
            return response;
        }

        var tunnel = tunnels.GetOrAdd(request.TunnelHashId, _ => new Tunnel());
        bool fromMobile = request.Direction == ZenvafenTunnelProtocol.DirectionMA2CA;
        if (!fromMobile && request.SenderPubKeyBytes?.Length > 0)
        {
            tunnel.ClientPubKeyBytes = request.SenderPubKeyBytes;
        }
        if (request.HasMessageToSend())
        {
            var sending = fromMobile ? tunnel.MaToCa : tunnel.CaToMa;
            lock (sending)
            {
                sending.Message = request.Message;
                sending.MessageNumber = request.MessageNumber;
                sending.MessageProtocolVersion = request.MessageProtocolVersion;
                sending.Arrived.TrySetResult();
                sending.Arrived = new(TaskCreationOptions.RunContinuationsAsynchronously);
            }
        }

        if (request.ExpectResponse)
        {
            var receiving = fromMobile ? tunnel.CaToMa : tunnel.MaToCa;
            var deadline = DateTime.UtcNow.AddMilliseconds(Math.Max(0, request.PollingTimeout));
            while (true)
            {
                Task arrived;
                lock (receiving)
                {
                    if (receiving.Message != null && receiving.MessageNumber >= request.ExpectedResponseNumber)
                    {
                        response.Data.Message = receiving.Message;
                        response.Data.MessageNumber = receiving.MessageNumber;
                        response.Data.MessageProtocolVersion = receiving.MessageProtocolVersion;
                        // The mobile app learns the client's public key here (checked against the QR's hash).
                        response.Data.SenderPubKeyBytes = fromMobile ? tunnel.ClientPubKeyBytes : null;
                        return response;
                    }
                    arrived = receiving.Arrived.Task;
                }
                var left = deadline - DateTime.UtcNow;
                if (left <= TimeSpan.Zero || await Task.WhenAny(arrived, Task.Delay(left)) != arrived)
                {
                    response.Data.Status = "TIMEOUT";
                    return response;
                }
            }
        }

        return response;
    }
}

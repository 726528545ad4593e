using Obvino.Models.Http;

namespace Obvino.Messaging.Models.ServerCommands
{
    /// <summary>
    /// Request to send one or more message envelopes to a server inque.
    /// </summary>
    public class SendRequest : CommandBase
    {
        /// <summary>
        /// Defaults CommandName = SendS2S, ServiceName = Server
        /// </summary>
        public SendRequest()
        {
            // Routing values are preset so a new request needs only AppName, Envelope and
            // EnvelopeId before it is sent.
            CommandName = ServerCommands.CommandName.Send;
            // Together with CommandName, this routes the request to the server service rather than
            // the client one.
            ServiceName = ServerCommands.ServiceName.Server;
        }
        /// <summary>
        /// App or subdomain identifier
        /// </summary>
        public string AppName { get; set; }
        /// <summary>
        /// One or more messages up to a total size of 5MB.
        /// </summary>
        public string Envelope { get; set; }
        /// <summary>
        /// Id assigned by sending server to the message
        /// </summary>
        public string EnvelopeId { get; set; }
    }
}

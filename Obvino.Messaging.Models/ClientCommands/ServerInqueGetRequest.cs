using Obvino.Messaging.Models.Data;
using Obvino.Models.Http;
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    /// <summary>
    /// Returns Server Inque message notes by Id - does not include message
    /// </summary>
    public class ServerInqueGetRequest : CommandBase
    {
        /// <summary>
        /// Defaults CommandName = ServerInqueGet, ServiceName = Client
        /// </summary>
        public ServerInqueGetRequest()
        {
            // Preset routing values; callers set only ServerInqueId.
            CommandName = ClientCommands.CommandName.ServerInqueGet;
            ServiceName = ClientCommands.ServiceName.Client;
        }

        /// <summary>
        /// Id of the server inque entry to look up. The response carries the record's notes, not
        /// the message itself.
        /// </summary>
        public string ServerInqueId { get; set; }
    }
}

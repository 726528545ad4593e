/*
 * Request model for the StoredMessageGet command, preset to the Client service. It names one
 * stored message by its string Id.
 */
using Obvino.Models.Http;
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class StoredMessageGetRequest : CommandBase
    {
        public StoredMessageGetRequest()
        {
            CommandName = ClientCommands.CommandName.StoredMessageGet;
            ServiceName = ClientCommands.ServiceName.Client;
        }

        public string Id { get; set; }
    }
}

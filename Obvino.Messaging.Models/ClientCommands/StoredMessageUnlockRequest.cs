/*
 * Request model for the StoredMessageUnlock command. The constructor presets CommandName and
 * ServiceName, leaving only the message Id to fill.
 */
using Obvino.Models.Http;
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class StoredMessageUnlockRequest : CommandBase
    {
        public StoredMessageUnlockRequest()
        {
            CommandName = ClientCommands.CommandName.StoredMessageUnlock;
            ServiceName = ClientCommands.ServiceName.Client;
        }
        public string Id { get; set; }
    }
}

/*
 * Request model for the ClientInqueUnlock command. The constructor presets CommandName and
 * ServiceName, leaving only the entry Id to fill.
 */
using Obvino.Proto;
using Obvino.Models.Http;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class ClientInqueUnlockRequest : CommandBase
    {
        public ClientInqueUnlockRequest()
        {
            CommandName = ClientCommands.CommandName.ClientInqueUnlock;
            ServiceName = ClientCommands.ServiceName.Client;
        }
        public string Id { get; set; }
    }
}

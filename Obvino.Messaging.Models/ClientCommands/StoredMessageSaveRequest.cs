/*
 * Request model for the StoredMessageSave command, preset to the Client service. It carries a
 * whole StoredMessage record, including its Data bytes and KeyId.
 */
using Obvino.Messaging.Models.Data;
using Obvino.Models.Http;
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class StoredMessageSaveRequest: CommandBase
    {
        /// <summary>
        /// Starting Defaults CommandName = StoredMessageSave, ServiceName = Client
        /// </summary>
        public StoredMessageSaveRequest()
        {
            CommandName = ClientCommands.CommandName.StoredMessageSave;
            ServiceName = ClientCommands.ServiceName.Client;
        }
        public StoredMessage StoredMessage { get; set; }
    }
}

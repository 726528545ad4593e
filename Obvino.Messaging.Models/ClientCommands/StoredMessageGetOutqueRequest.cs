/*
 * Request model for the StoredMessageGetOutque command. It declares no fields of its own, so the
 * preset CommandName and ServiceName are all it adds to CommandBase.
 */
using Obvino.Messaging.Models.Data;
using Obvino.Models.Http;
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class StoredMessageGetOutqueRequest : CommandBase
    {
        /// <summary>
        /// Defaults CommandName = StoredMessageGetOutque, ServiceName = Client
        /// </summary>
        public StoredMessageGetOutqueRequest()
        {
            CommandName = ClientCommands.CommandName.StoredMessageGetOutque;
            ServiceName = ClientCommands.ServiceName.Client;
        }
    }
}

/*
 * Request model for the StoredMessageGetUpdates command, preset to the Client service. It carries
 * a LastUpdated time that defaults to DateTime.MinValue.
 */
using Obvino.Models.Http;
using Obvino.Proto;
using System;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class StoredMessageGetUpdatesRequest: CommandBase
    {
        public StoredMessageGetUpdatesRequest()
        {
            CommandName = ClientCommands.CommandName.StoredMessageGetUpdates;
            ServiceName = ClientCommands.ServiceName.Client;
        }
        public DateTime LastUpdated { get; set; }
    }
}

/*
 * Request model for the StoredMessageLock command. The constructor presets the routing names, and
 * the caller supplies the message Id, its Folder and an UpdateDate.
 */
using System;
using Obvino.Models.Http;
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class StoredMessageLockRequest : CommandBase
    {
        /// <summary>
        /// Starting Defaults CommandName = StoredMessageLock, ServiceName = Client
        /// </summary>
        public StoredMessageLockRequest()
        {
            CommandName = ClientCommands.CommandName.StoredMessageLock;
            ServiceName = ClientCommands.ServiceName.Client;
        }
        public string Id { get; set; }
        public string Folder { get; set; }
        /// <summary>
        /// This is not nullable, so it is DateTime.MinValue when left unset.
        /// </summary>
        public DateTime UpdateDate { get; set; }
    }
}

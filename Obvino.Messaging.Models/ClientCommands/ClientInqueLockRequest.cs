/*
 * Request model for the ClientInqueLock command, routed to the Client service by constructor
 * defaults. It names the inque entry by Id, a Folder and an UpdateDate.
 */
using System;
using Obvino.Models.Http;
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class ClientInqueLockRequest : CommandBase
    {
        /// <summary>
        /// Starting Defaults CommandName = ClientInqueLock, ServiceName = Client
        /// </summary>
        public ClientInqueLockRequest()
        {
            CommandName = ClientCommands.CommandName.ClientInqueLock;
            ServiceName = ClientCommands.ServiceName.Client;
        }
        public string Id { get; set; }
        public string Folder { get; set; }
        /// <summary>
        /// This is not nullable, so it is DateTime.MinValue when the caller does not set it.
        /// </summary>
        public DateTime UpdateDate { get; set; }
    }
}

/*
 * Request model for the ClientInqueGetUnprocessed command. The constructor presets the routing
 * fields CommandName and ServiceName from the string constants, so callers only fill in
 * ReceivedAfter.
 */
using System;
using Obvino.Models.Http;
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class ClientInqueGetUnprocessedRequest : CommandBase
    {
        /// <summary>
        /// Starting Defaults CommandName = ClientInqueGetUnprocessed, ServiceName = Client
        /// </summary>
        public ClientInqueGetUnprocessedRequest()
        {
            CommandName = ClientCommands.CommandName.ClientInqueGetUnprocessed;
            ServiceName = ClientCommands.ServiceName.Client;
        }
        /// <summary>
        /// When left unset, this keeps the struct default, DateTime.MinValue.
        /// </summary>
        public DateTime ReceivedAfter { get; set; }
    }
}

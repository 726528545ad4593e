using Obvino.Models.Http;
using System;

namespace Obvino.Messaging.Models.ClientCommands
{
    /// <summary>
    /// Request to get any new messages in the client inque.
    /// </summary>
    public class GetNewMessagesRequest : CommandBase
    {
        /// <summary>
        /// Default CommandName = GetNewMessages, ServiceName = Client
        /// </summary>
        public GetNewMessagesRequest()
        {
            // Preset routing values; only ReceivedAfter needs setting.
            CommandName = ClientCommands.CommandName.GetNewMessages;
            ServiceName = ClientCommands.ServiceName.Client;
        }
        /// <summary>
        /// DateTime to start the search from, limiting returns to those received after the specified date/time.
        /// </summary>
        public DateTime ReceivedAfter { get; set; }
    }
}

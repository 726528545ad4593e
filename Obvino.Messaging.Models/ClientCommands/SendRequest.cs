/*
 * Request model for the client Send command, with envelopes carried as a list of strings and
 * routing names preset by the constructor.
 */
using Obvino.Models.Http;
using System.Collections.Generic;

namespace Obvino.Messaging.Models.ClientCommands
{
    /// <summary>
    /// This shares its class name with the server-to-server SendRequest, so only the namespace
    /// tells the two apart.
    /// </summary>
    public class SendRequest : CommandBase
    {
        public SendRequest()
        {
            CommandName = ClientCommands.CommandName.Send;
            ServiceName = ClientCommands.ServiceName.Client;
        }
        public List<string> Envelopes { get; set; }
    }
}

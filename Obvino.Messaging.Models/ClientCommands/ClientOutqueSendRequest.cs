/*
 * Request model for the ClientOutqueSend command, preset to the Client service. It carries one
 * ClientOutque entry, whose byte data travels inside the request.
 */
using Obvino.Messaging.Models.Data;
using Obvino.Models.Http;
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class ClientOutqueSendRequest : CommandBase
    {
        /// <summary>
        /// Defaults CommandName = ClientOutqueSend, ServiceName = Client
        /// </summary>
        public ClientOutqueSendRequest()
        {
            CommandName = ClientCommands.CommandName.ClientOutqueSend;
            ServiceName = ClientCommands.ServiceName.Client;
        }

        /// <summary>
        /// This is null until assigned, because the constructor does not create it.
        /// </summary>
        public ClientOutque ClientOutque { get; set; }
    }
}

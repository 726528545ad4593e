/*
 * Request model for the StoredMessageGetPage command, preset to the Client service. It selects a
 * page by number within a folder.
 */
using Obvino.Models.Http;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class StoredMessageGetPageRequest : CommandBase
    {
        public StoredMessageGetPageRequest()
        {
            CommandName = ClientCommands.CommandName.StoredMessageGetPage;
            ServiceName = ClientCommands.ServiceName.Client;
        }
        public int PageNo { get; set; }
        public string Folder { get; set; }
    }
}

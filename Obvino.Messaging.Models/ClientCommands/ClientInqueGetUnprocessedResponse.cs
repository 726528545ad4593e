/*
 * Response data holding a list of ClientInque entries, which stays null unless assigned.
 */
using System.Collections.Generic;
using Obvino.Messaging.Models.Data;
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class ClientInqueGetUnprocessedResponse : BaseData
    {
        public List<ClientInque> Unprocessed { get; set; }
    }
}

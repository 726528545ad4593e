/*
 * Response data wrapping a single ServerInque record, which is null unless assigned.
 */
using Obvino.Messaging.Models.Data;
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class ServerInqueGetResponse : BaseData
    {
        public ServerInque ServerInque { get; set; }
    }
}

/*
 * Response data wrapping a single StoredMessage, which is null unless assigned.
 */
using Obvino.Messaging.Models.Data;
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class StoredMessageGetResponse : BaseData
    {
        public StoredMessage StoredMessage { get; set; }
    }
}

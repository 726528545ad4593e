/*
 * Response data holding a list of StoredMessage records, which stays null unless assigned.
 */
using Obvino.Messaging.Models.Data;
using Obvino.Proto;
using System.Collections.Generic;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class StoredMessageGetPageResponse : BaseData
    {
        public List<StoredMessage> StoredMessages { get; set; }
    }
}

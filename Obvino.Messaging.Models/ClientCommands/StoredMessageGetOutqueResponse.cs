/*
 * Response data holding a list of StoredMessage records, which stays null unless assigned.
 */
using System.Collections.Generic;
using Obvino.Messaging.Models.Data;
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class StoredMessageGetOutqueResponse : BaseData
    {
        public List<StoredMessage> StoredMessages { get; set; }
    }
}

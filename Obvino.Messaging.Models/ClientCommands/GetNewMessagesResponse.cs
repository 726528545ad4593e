/*
 * Response data holding a list of MessageItem entries, which stays null unless assigned.
 */
using Obvino.Messaging.Models.Data;
using Obvino.Proto;
using System.Collections.Generic;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class GetNewMessagesResponse : BaseData
    {
        public List<MessageItem> Messages { get; set; }
    }
}

/*
 * Response data holding a StoredMessage list plus a LastChecked time. Unless set, these stay at
 * their defaults of null and DateTime.MinValue.
 */
using Obvino.Messaging.Models.Data;
using Obvino.Proto;
using System;
using System.Collections.Generic;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class StoredMessageGetUpdatesResponse : BaseData
    {
        public List<StoredMessage> StoredMessages { get; set; }
        public DateTime LastChecked { get; set; }
    }
}

/*
 * Response data with one IsLocked flag, which is false by default.
 */
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class StoredMessageLockResponse : BaseData
    {
        public bool IsLocked { get; set; }
    }
}

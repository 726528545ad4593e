/*
 * Response data for an unlock, whose Success flag defaults to false.
 */
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class StoredMessageUnlockResponse : BaseData
    {
        public bool Success { get; set; }
    }
}

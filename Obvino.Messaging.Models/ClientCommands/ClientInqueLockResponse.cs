/*
 * Response data with a single IsLocked flag, which defaults to false.
 */
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class ClientInqueLockResponse : BaseData
    {
        public bool IsLocked { get; set; }
    }
}

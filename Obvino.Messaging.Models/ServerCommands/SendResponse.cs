using Obvino.Proto;

namespace Obvino.Messaging.Models.ServerCommands
{
    /// <summary>
    /// Send count and inbox server inque id.
    /// </summary>
    public class SendResponse : BaseData
    {
        /// <summary>
        /// Number of messages successfully sent
        /// </summary>
        public int SentCount { get; set; }
        /// <summary>
        /// Inbox server inque id assigned to message by receiving server
        /// </summary>
        public string InboxServerId { get; set; }
    }
}

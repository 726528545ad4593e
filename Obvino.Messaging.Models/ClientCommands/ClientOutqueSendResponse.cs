using Obvino.Messaging.Models.Data;
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    /// <summary>
    /// Stores and sends an envelope to be routed to one or more remote servers for delivery.
    /// </summary>
    public class ClientOutqueSendResponse : BaseData
    {
        /// <summary>
        /// Id assigned to the new client outque entry.
        /// </summary>
        public string ClientOutqueId { get; set; }
    }
}

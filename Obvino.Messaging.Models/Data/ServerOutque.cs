using System;

namespace Obvino.Messaging.Models.Data
{
    /// <summary>
    /// Contains data related to message flow and processing on the sender side.
    /// </summary>
    public class ServerOutque
    {
        /// <summary>
        /// Client outque id of message to send.
        /// </summary>
        public string ClientOutqueId { get; set; }
        /// <summary>
        /// Domain to send the message to.
        /// </summary>
        public string ReceiverDomain { get; set; }
        /// <summary>
        /// Server Inque id assigned by the receiving server after delivery.
        /// </summary>
        public string ReceiverServerInqueId { get; set; }
        /// <summary>
        /// Date status was last set.
        /// </summary>
        public DateTime? StatusDate { get; set; }
        /// <summary>
        /// Status codes include "Inque", "Outque", "Complete".
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// Date this record was created.
        /// </summary>
        public DateTime? CreateDate { get; set; }
    }
}

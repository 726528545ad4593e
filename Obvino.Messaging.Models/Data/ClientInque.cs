using System;
using System.Linq;
using Obvino.Models;

namespace Obvino.Messaging.Models.Data
{
    /// <summary>
    /// Contains data related to message flow and processing.
    /// </summary>
    public class ClientInque
    {
        /// <summary>
        /// Client inque id to receive the message, in the form of ab1c2de.34556.6778 (guid.date.time)
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Server inque message id from receiving server.
        /// </summary>
        public string ServerInqueId { get; set; }
        /// <summary>
        /// Person that the message is addressed to
        /// </summary>
        public string Recipient { get; set; }
        /// <summary>
        /// App name the message is addressed to.
        /// </summary>
        public string AppName { get; set; }
        /// <summary>
        /// Status of the message including Inque, Complete, Location, Error, Trash
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// Date set for the current status
        /// </summary>
        public DateTime? StatusDate { get; set; }
        /// <summary>
        /// Client application processing status of the message, not set by server.
        /// </summary>
        public string ClientStatus { get; set; }
        /// <summary>
        /// Specifies an app has started to process the message.
        /// Empty if unlocked.
        /// Device ID if locked.
        /// </summary>
        public string ClientLock { get; set; }
        /// <summary>
        /// Date of lock.
        /// </summary>
        public DateTime? ClientLockDate { get; set; }
        /// <summary>
        /// Date message was received.
        /// </summary>
        public DateTime? CreateDate { get; set; }
        /// <summary>
        /// Date updated.
        /// </summary>
        public DateTime? UpdateDate { get; set; }

        /// <summary>
        /// Server Inque associated with this inque.
        /// </summary>
        public ServerInque ServerInque { get; set; }
    }
}

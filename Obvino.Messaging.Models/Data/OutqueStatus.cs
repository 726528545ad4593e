using System;
using System.Linq;

namespace Obvino.Messaging.Models.Data
{
    /// <summary>
    /// Contains the status of delivery of the message from one server outque to a remote server.
    /// </summary>
    public class OutqueStatus
    {
        /// <summary>
        /// Id of the client outque entry from which the status error lies.
        /// </summary>
        public string ClientOutqueId { get; set; }
        /// <summary>
        /// Domain name of the remote server for which the error lies.
        /// </summary>
        public string ReceiverDomain { get; set; }
        /// <summary>
        /// Recipient identifier of the client to send to on the remote domain.  
        /// This may be omitted in the future when recipients are included in the envelope data.
        /// </summary>
        public string Recipient { get; set; }
        /// <summary>
        /// Status of the delivery attempt of the message including "Inque", "Outque", and "Complete".
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// Date the status was last changed.
        /// </summary>
        public DateTime? StatusDate { get; set; }
        /// <summary>
        /// Date the record was created.
        /// </summary>
        public DateTime? CreateDate { get; set; }
    }
}

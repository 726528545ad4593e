using System;
using System.Linq;

namespace Obvino.Messaging.Models.Data
{
    /// <summary>
    /// Contains data related to message flow and processing on the sender side.
    /// </summary>
    public class ClientOutque
    {
        /// <summary>
        /// Id of the client outgoing queue entry.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Id of the sender
        /// </summary>
        public string Sender { get; set; }
        /// <summary>
        /// App name that the message is coming from.
        /// </summary>
        public string AppName { get; set; }
        /// <summary>
        /// Id of the stored message entry if the message is stored.
        /// </summary>
        public string StoredMessageId { get; set; }
        /// <summary>
        /// Encrypted data of the envelope to be sent.  
        /// This field is cleared out upon successful delivery of the message by the local client processor to remote servers.
        /// Expected to be cleared after 30 days as needed for troubleshooting message delivery.
        /// </summary>
        public Byte[] EnvelopeData { get; set; }
        /// <summary>
        /// Status of the secure message.  Messages come from the client as "Inque" then from the server as "Outque" or "Delivered".
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// Date the status was set to the given value.
        /// </summary>
        public DateTime? StatusDate { get; set; }
        /// <summary>
        /// Client status of the outqueue item, determined by the client app.
        /// Return will always be empty.
        /// </summary>
        public string ClientStatus { get; set; }
        /// <summary>
        /// Date the record was created.
        /// </summary>
        public DateTime? CreateDate { get; set; }
    }
}

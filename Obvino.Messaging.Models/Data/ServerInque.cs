using System;
using System.Linq;

namespace Obvino.Messaging.Models.Data
{
    /// <summary>
    /// Message payload received from a remote server intended for a local client.
    /// </summary>
    public class ServerInque
    {
        /// <summary>
        /// Id of the entry created when the envelope is sent from a client.  Entries can be processed in other sequences.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Client outque id that the message came from.
        /// </summary>
        public string SenderClientOutqueId { get; set; }
        /// <summary>
        /// Domain name that the message came from.
        /// </summary>
        public string SenderDomain { get; set; }
        /// <summary>
        /// Application name that the message came from.
        /// </summary>
        public string AppName { get; set; }
        /// <summary>
        /// Envelope json data (which may be completely encrypted)
        /// </summary>
        public byte[] EnvelopeData { get; set; }
        /// <summary>
        /// For messages targeted towards the server, this contains the server command to process, including token and payload.
        /// </summary>
        public byte[] ServerMessageData { get; set; }
        /// <summary>
        /// Status of the message.  Values include "Inque", "LockedInbox", "Inbox", "LockedServer", "Complete".
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// Date to hold the message until.
        /// </summary>
        public DateTime? HoldDate { get; set; }
        /// <summary>
        /// Date record was created.
        /// </summary>
        public DateTime? CreateDate { get; set; }
        /// <summary>
        /// Date the status was set to the given value.
        /// </summary>
        public DateTime? StatusDate { get; set; }
    }
}

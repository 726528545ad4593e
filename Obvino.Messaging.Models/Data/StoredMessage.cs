using System;
using System.Linq;

namespace Obvino.Messaging.Models.Data
{
    /// <summary>
    /// Message that has been saved locally by app users
    /// </summary>
    public class StoredMessage
    {
        /// <summary>
        /// Stored message id assigned on the local device
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// App that is partipating and storing messages and their flow.
        /// Stored message are segmented by app and user and isolated from one another.
        /// </summary>
        public string AppName { get; set; }
        /// <summary>
        /// User that the message is stored for
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// Inque id associated with storing the message. This is generally used by the
        /// first app that receives a message, then subsequent apps would set it to null
        /// to indicate another copy.
        /// </summary>
        public string ClientQueId { get; set; }
        /// <summary>
        /// Folder to store the message in
        /// </summary>
        public string Folder { get; set; }
        /// <summary>
        /// Message data or envelope data based on how it was used
        /// </summary>
        public byte[] Data { get; set; }
        /// <summary>
        /// Key used to encrypt envelope data on the device.
        /// </summary>
        public Guid KeyId { get; set; }
        /// <summary>
        /// Status of the message from Outque, Inque, Delete
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// Date messsage should be send to the server, if not set to null
        /// </summary>
        public DateTime? OutqueDate { get; set; }
        /// <summary>
        /// Date the message was created
        /// </summary>
        public DateTime? CreateDate { get; set; }
        /// <summary>
        /// Date the message was updated
        /// </summary>
        public DateTime? UpdateDate { get; set; }

        /// <summary>
        /// because sqlite cannot manage guid keys
        /// </summary>
        public string KeyIdString { get { return KeyId.ToString(); } }

        /// <summary>
        /// returns sort key of date;id
        /// </summary>
        /// <returns></returns>
        public string GetSortKey()
        {
            // The date part is fixed-width and zero-padded (8 digits, dot, 6 digits, dot, 7
            // fractional digits), so ordinal string order matches time order, with Id breaking
            // ties. A null CreateDate gives ";" followed by Id, which sorts before every dated
            // key. The ?? sees the whole concatenation, which is never null, so the "" fallback is
            // never used.
            return CreateDate?.ToString("yyyyMMdd.HHmmss.fffffff") + ";" + Id ?? "";
        }
    }
}

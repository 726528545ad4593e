namespace Obvino.Messaging.Models.Data
{
    /// <summary>
    /// Subset of a message envelope with info about the message and reference payload if needed.
    /// </summary>
    public class MessageItem
    {
        /// <summary>
        /// Inque (incoming queue) id on the client. Used to determine if the message has been processed by apps.
        /// </summary>
        public string InboxClientId { get; set; }
        /// <summary>
        /// Inque (incoming queue) id on the server.  Used to access the message payload on the server in unprocessed form (encrypted).
        /// </summary>
        public string InboxServerId { get; set; }
        /// <summary>
        /// If the message is owned by the Service or app. The data is in a json format similar to the envelope, with sender
        /// and recipient information (in the clear) and a thumbprint to ensure intergrity.  The app has to unpack the message
        /// to access the data and to do so can use APIs to request processing of the envelope for encryption and decryption.
        /// </summary>
        public string MessageData { get; set; }
    }
}

namespace Obvino.Messaging.Models.ClientCommands
{
    /// <summary>
    /// Accepted CommandName values for routing messages.
    /// </summary>
    public class CommandName
    {
        /// <summary>
        /// ClientInque
        /// </summary>
        public const string ClientInqueGetUnprocessed = "ClientInqueGetUnprocessed";
        /// <summary>
        /// ClientInqueLock
        /// </summary>
        public const string ClientInqueLock = "ClientInqueLock";
        /// <summary>
        /// ClientInqueUnlock
        /// </summary>
        public const string ClientInqueUnlock = "ClientInqueUnlock";
        /// <summary>
        /// ClientOutqueSend
        /// </summary>
        public const string ClientOutqueSend = "ClientOutqueSend";
        /// <summary>
        /// ServerInqueGet
        /// </summary>
        public const string ServerInqueGet = "ServerInqueGet";
        /// <summary>
        /// StoredMessage
        /// </summary>
        public const string StoredMessageGetOutque = "StoredMessageGetOutque";
        /// <summary>
        /// StoredMessage
        /// </summary>
        public const string StoredMessageGet = "StoredMessageGet";
        /// <summary>
        /// StoredMessageGetPage
        /// </summary>
        public const string StoredMessageGetPage = "StoredMessageGetPage";
        /// <summary>
        /// StoredMessageGetUpdates
        /// </summary>
        public const string StoredMessageGetUpdates = "StoredMessageGetUpdates";
        /// <summary>
        /// StoredMessageLock
        /// </summary>
        public const string StoredMessageLock = "StoredMessageLock";
        /// <summary>
        /// StoredMessageSave
        /// </summary>
        public const string StoredMessageSave = "StoredMessageSave";
        /// <summary>
        /// StoredMessageUnlock
        /// </summary>
        public const string StoredMessageUnlock = "StoredMessageUnlock";
        /// <summary>
        /// GetNewMessages
        /// </summary>
        public const string GetNewMessages = "GetNewMessages";
        /// <summary>
        /// Send
        /// </summary>
        public const string Send = "Send";
    }
}

namespace Obvino.Messaging.Models.ClientCommands
{
    /// <summary>
    /// Accepted ServiceName values for routing messages.
    /// </summary>
    public class ServiceName
    {
        /// <summary>
        /// Client services
        /// </summary>
        public const string Client = "Client";
        /// <summary>
        /// Server services
        /// </summary>
        public const string Server = "Server";
    }
}

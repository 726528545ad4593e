namespace Obvino.Messaging.Models.ServerCommands
{
    /// <summary>
    /// Accepted ServiceName values for routing
    /// </summary>
    public class ServiceName
    {
        /// <summary>
        /// Messaging.Server service.
        /// </summary>
        public const string Server = "Server";
    }
}

namespace Obvino.Messaging.Models.ServerCommands
{
    /// <summary>
    /// Accepted CommandName values for routing
    /// </summary>
    public class CommandName
    {
        /// <summary>
        /// SendS2S
        /// </summary>
        public const string Send = "SendS2S";
    }
}

/*
 * Payload that names a command and the service it targets.
 */
using Obvino.Proto;
namespace Obvino.Models.Http
{
    public class CommandBase : BaseData
    {
        public string CommandName { get; set; }
        public string ServiceName { get; set; }
    }
}

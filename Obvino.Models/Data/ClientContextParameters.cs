/*
 * Groups an application name with the user-interaction callbacks handed to client code.
 */
using Obvino.Models.UI;

namespace Obvino.Models.Data
{
    public class ClientContextParameters
    {
        public string AppName { get; set; }
        public IUserInteraction UI { get; set; }
    }
}

/*
 * Carries a discovery result: a configuration paired with the domain it belongs to.
 */
using Obvino.Proto;
using Zenvafen.Proto.Discovery;

namespace Zenvafen.Shared.Discovery
{
    public class ZenvafenDiscoveryResponse : BaseData
    {
        public ZenvafenConfiguration ZenvafenConfiguration { get; set; }
        
        public string Domain { get; set; }
    }
}

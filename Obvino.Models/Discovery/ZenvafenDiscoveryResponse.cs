/*
 * Response payload that pairs a domain name with its Zenvafen configuration.
 */
using Obvino.Proto;
using Obvino.Proto.Discovery;
using Zenvafen.Proto.Discovery;

namespace Obvino.Models.Discovery
{
    public class ZenvafenDiscoveryResponse : BaseData
    {
        public ZenvafenConfiguration ZenvafenConfiguration { get; set; }
        public string Domain { get; set; }
    }
}

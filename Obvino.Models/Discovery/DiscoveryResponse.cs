/*
 * Response payload that pairs a domain name with its Obvino configuration.
 */
using Obvino.Proto;
using Obvino.Proto.Discovery;

namespace Obvino.Models.Discovery
{
    public class DiscoveryResponse : BaseData
    {
        public ObvinoConfiguration ObvinoConfiguration { get; set; }
        public string Domain { get; set; }
    }
}

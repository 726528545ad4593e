/*
 * Response payload that carries one string value, as returned by the service URI lookups.
 */
using Obvino.Proto;

namespace Obvino.Models.Http
{
    public class StringResponse : BaseData
    {
        public string StringValue { get; set; }
    }
}

/*
 * Response payload whose single added field is the ResponseObject string.
 */
using Obvino.Proto;

namespace Obvino.Models.Http
{
    public class CommandResponse : BaseData
    {
        public string ResponseObject { get; set; }
    }
}

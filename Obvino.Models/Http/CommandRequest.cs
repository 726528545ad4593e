/*
 * Request payload whose single added field is the CertSignedBytes string.
 */
using Obvino.Proto;
namespace Obvino.Models.Http
{
    public class CommandRequest : BaseData
    {
        public string CertSignedBytes { get; set; }
    }
}

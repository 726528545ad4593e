/*
 * Response payload that carries a raw byte array alongside the BaseData fields.
 */
using Obvino.Proto;

namespace Obvino.Models.Http
{
    public class BytesResponse : BaseData
    {
        public byte[] Bytes { get; set; }
    }
}

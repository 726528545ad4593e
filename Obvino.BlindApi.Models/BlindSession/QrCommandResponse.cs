/*
 * Reply that carries a raw byte-array message and a status string and extends BaseData.
 */
using Obvino.Proto;

namespace Obvino.BlindApi.Models.BlindSession
{
    public class QrCommandResponse : BaseData
    {
        public byte[] Message { get; set; }
        public string Status { get; set; }
    }
}

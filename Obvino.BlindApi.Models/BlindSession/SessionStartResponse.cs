/*
 * Session start reply that returns the new session id and extends BaseData.
 */
using Obvino.Proto;

namespace Obvino.BlindApi.Models.BlindSession
{
    public class SessionStartResponse : BaseData
    {
        public string SessionId { get; set; }
    }
}

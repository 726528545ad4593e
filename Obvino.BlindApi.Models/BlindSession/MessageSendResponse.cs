/*
 * Send reply that returns a session id string and extends BaseData.
 */
using Obvino.Proto;

namespace Obvino.BlindApi.Models.BlindSession
{
    public class MessageSendResponse : BaseData
    {
        public string SessionId { get; set; }
    }
}

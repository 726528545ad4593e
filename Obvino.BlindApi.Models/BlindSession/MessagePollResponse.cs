/*
 * Poll reply that holds a message and a status string and extends BaseData.
 */
using Obvino.Proto;

namespace Obvino.BlindApi.Models.BlindSession
{
	public class MessagePollResponse : BaseData
    {
		public string Message { get; set; }
		public string Status { get; set; }
	}
}

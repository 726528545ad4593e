/*
 * Message-fetch reply that holds one message string and extends BaseData.
 */
using Obvino.Proto;

namespace Obvino.BlindApi.Models.BlindSession
{
	public class MessageGetResponse : BaseData
    {
		public string Message { get; set; }
	}
}

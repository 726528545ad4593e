using Obvino.Proto;

namespace Obvino.BlindApi.Models.BlindSession
{
	
	/// <summary>
	/// Returns the received message together with its number and status.
	/// </summary>
	public class MessageSendPollResponse : BaseData
    {
		public string Message { get; set; }
		public int MessageNumber { get; set; }
		public string Status { get; set; }
	}
}

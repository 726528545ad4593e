/*
 * Reply to a combined send-and-poll call: message, sender key bytes, number, versions and status.
 */
using Obvino.Proto;

namespace Zenvafen.Tunnel.Shared.Models
{
	
	public class MessageSendPollResponse : BaseData
    {
		public string Message { get; set; }
		public byte[] SenderPubKeyBytes { get; set; }
		public int MessageNumber { get; set; }
		public string MessageProtocolVersion { get; set; }
		public string Status { get; set; }
		public string ServerProtocolVersion { get; set; }

		/// <summary>
		/// Exact, case-sensitive match on TIMEOUT; any other status, null included, is not a
		/// timeout.
		/// </summary>
		public bool IsTimeout() {
			return Status == "TIMEOUT";
		}
	}
}

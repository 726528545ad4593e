/*
 * One request that can both send a message into a tunnel and poll for a reply, with direction,
 * timeout and expected response number.
 */
using Obvino.Proto;

namespace Zenvafen.Tunnel.Shared.Models
{
	public class MessageSendPollRequest 
	{
		public string TunnelHashId { get; set; }
		public byte[] SenderPubKeyBytes { get; set; }
		public string AppName { get; set; }
		public string Message { get; set; }
		public int MessageNumber { get; set; }
		public string MessageProtocolVersion { get; set; }

		public string Direction { get; set; }
		public int PollingTimeout { get; set; }
		public int ExpectedResponseNumber { get; set; }
		public bool ExpectResponse { get; set; }
		
		/// <summary>
		/// Only a null Message means there is nothing to send; an empty string still counts as a
		/// message.
		/// </summary>
		public bool HasMessageToSend() {
			return Message != null;
		}
	}
}

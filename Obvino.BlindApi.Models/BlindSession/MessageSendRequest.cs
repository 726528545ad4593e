/*
 * Send request that addresses a message to a receiver's public key and gives it a numeric message
 * number.
 */
namespace Obvino.BlindApi.Models.BlindSession
{
    public class MessageSendRequest
    {
        public string ReceiverPubKey { get; set; }
        public string Message { get; set; }
        public int MessageNumber { get; set; }
	}
}

/*
 * Carries one public key string as the payload of a message-fetch request.
 */
namespace Obvino.BlindApi.Models.BlindSession
{
	public class MessageGetRequest
    {
		public string PubKey { get; set; }
	}
}

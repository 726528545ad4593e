/*
 * Session start request that gives a public key and an opening message string.
 */
namespace Obvino.BlindApi.Models.BlindSession
{
    public class SessionStartRequest
    {
        public string PubKey { get; set; }
        public string Message { get; set; }
    }
}

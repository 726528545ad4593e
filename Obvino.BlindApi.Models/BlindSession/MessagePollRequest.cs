/*
 * Poll request that carries a public key, the expected message number and a session id.
 */
using System;

namespace Obvino.BlindApi.Models.BlindSession
{
    public class MessagePollRequest
    {
		public String PubKey { get; set; }
		public int ExpectedNumber { get; set; }
        public string SessionId { get; set; }
	}
}

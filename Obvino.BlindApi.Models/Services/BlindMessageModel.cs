/*
 * Holds a data string with its signature and the sender's public key.
 */
namespace Obvino.BlindApi.Models.Services
{
    public class BlindMessageModel
    {
        public string Data { get; set; }
        public string Signature { get; set; }
        public string SenderPublicKey { get; set; }

    }
}

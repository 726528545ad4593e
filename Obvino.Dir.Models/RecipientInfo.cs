/*
 * Per-recipient result carrying a user name, an error code and message, and a certificate both as
 * a string and as a Certificate object.
 */
using Obvino.Proto.Crypto;

namespace Obvino.Dir.Models
{
    public class RecipientInfo
    {
        public string UserName { get; set; }

        public string ErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        public string CertificateString { get; set; }

        public Certificate Certificate { get; set; }
    }
}

using Obvino.Proto.Crypto;
using Obvino.Proto.Messaging;
using System.Collections.Generic;

namespace Obvino.Messaging.Models
{
    /// <summary>
    /// Contains the Envelope to send or which is received and the Certificates requested to build it.
    /// Contains additional data meant for accessing data in the envelope, such as decrypted, unpacked data
    /// </summary>
    public class EnvelopeModel
    {
        /// <summary>
        /// Certificates requested to build the envelope, keyed by string. The field is not
        /// initialized, so it stays null until assigned.
        /// </summary>
        public Envelope Envelope { get; set; }
        public Dictionary<string, Certificate> Certificates;

        /// <summary>
        /// Starts as an empty list, so callers can add errors without a null check.
        /// </summary>
        public List<string> Errors = new List<string>();
    }
}

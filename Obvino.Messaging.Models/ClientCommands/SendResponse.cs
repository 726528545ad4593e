/*
 * Response data with a sent count and a list of envelope ids, both left at their defaults unless
 * set.
 */
using Obvino.Proto;
using System.Collections.Generic;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class SendResponse: BaseData
    {
        public int SentCount { get; set; }
        public List<string> EnvelopeIds { get; set; }
    }
}

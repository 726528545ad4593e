/*
 * Records one waiting poll: a TaskCompletionSource whose task the poller awaits, the caller's key,
 * encrypted data and signature, and a creation time.
 */
using System;
using System.Threading.Tasks;

namespace Obvino.BlindApi.Models.Services
{
    public class AwaitingTaskItem
    {
        public TaskCompletionSource<PollingTaskResult> PollingTaskSource { get; set; }
        public string PubKey { get; set; }
        public string EncryptedData { get; set; }
        public string Signature { get; set; }
        public DateTime CreateDate { get; set; }

        public AwaitingTaskItem() {
            // The time is local (DateTime.Now), not UTC.
            CreateDate = DateTime.Now;
        }
    }
}

/*
 * Holds the state of one session for a public key: the opening message and its number, a bag of
 * waiting poll tasks, and a stack of message items. Both constructors create the two collections,
 * so neither is null after construction.
 */
using System;
using System.Collections.Concurrent;

namespace Obvino.BlindApi.Models.Services
{
    public class BlindSessionItem
    {
        public string PublicKey { get; set; }
        public int TaskCount { get; set; }
        public ConcurrentBag<AwaitingTaskItem> AwaitingTasks { get; set; }
        public int MessageNumber { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// ConcurrentStack is last-in-first-out, so pop or peek gives the newest pushed item first.
        /// </summary>
        public ConcurrentStack<MessageItem> MessageItems { get; set; }

        public DateTime CreateDate { get; set; }
        public DateTime? LongPollingStartDate { get; set; }

        public BlindSessionItem() {
            CreateDate = DateTime.Now;
            AwaitingTasks = new ConcurrentBag<AwaitingTaskItem>();
            MessageItems = new ConcurrentStack<MessageItem>();
        }

        public BlindSessionItem(string publicKey, string openingMessage) {
            CreateDate = DateTime.Now;
            PublicKey = publicKey;
            Message = openingMessage;
            // Message numbering starts at zero in a new session.
            MessageNumber = 0;
            AwaitingTasks = new ConcurrentBag<AwaitingTaskItem>();
            MessageItems = new ConcurrentStack<MessageItem>();
        }
    }

}

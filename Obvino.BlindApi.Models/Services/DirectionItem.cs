/*
 * Holds the state of one tunnel direction: its waiting poll tasks plus the latest message, number
 * and date. The two direction names are kept as constants.
 */
using System;
using System.Collections.Concurrent;

namespace Obvino.BlindApi.Models.Services
{
    public class DirectionItem
    {
        public string Direction { get; set; }
        public ConcurrentBag<AwaitingTaskItem> AwaitingTasks { get; set; }
        public string Message { get; set; }
        public int MessageNumber { get; set; }
        public DateTime MessageDate { get; set; }

        public DirectionItem(string direction) {
            Direction = direction;
            AwaitingTasks = new ConcurrentBag<AwaitingTaskItem>();
        }

        public void CancelTasks() {
            // TryTake drains the bag item by item until it is empty. TrySetCanceled cancels each
            // waiting task, and it does nothing to a source that is already completed.
            while (AwaitingTasks.TryTake(out var awaitingTask)) {
                awaitingTask.PollingTaskSource.TrySetCanceled();
            }
        }
    }

    public static class Directions {
        public const string CA2MA = "CA2MA";
        public const string MA2CA = "MA2CA";
    }
}

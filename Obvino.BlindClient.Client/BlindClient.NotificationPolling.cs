/*
 * Starts a poller with a 1000 ms interval; each poll checks whether a bill or settlement is
 * needed, then fetches the latest notifications in bulk.
 */
using System;
using Obvino.Client.Core;

namespace Obvino.BlindClient.Client
{
    public partial class BlindClient : ApiClient
    {
        private void InitPollingClient()
        {
            PollingClient = new PollingClient(this);
            PollingClient.Polling += async (caller) =>
            {
                // Awaited first, so this check finishes before the notification fetch begins.
                await CheckIfBillOrSettlementNeeded();

                return await FetchLatestNotificationsBulk();
            };
            PollingClient.Start(TimeSpan.FromMilliseconds(1000));
        }
    }
}

/*
 * Runs only the last of a burst of calls. Each call cancels the previous call's pending delay, or
 * the token of its running func, and then waits again.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Obvino.Common.Client.Misc;

public class DebounceHelper
{
    private CancellationTokenSource debounceToken;

    public async Task DebounceAsync(Func<CancellationToken, Task> func, int milliseconds = 1000)
    {
        try
        {
            if (debounceToken != null)
            {
                debounceToken.Cancel();
            }

            debounceToken = new CancellationTokenSource();
            // A superseded delay throws TaskCanceledException, which the catch swallows so that
            // call ends quietly. Other exceptions from func reach the caller.
            await Task.Delay(milliseconds, debounceToken.Token);
            debounceToken.Token.ThrowIfCancellationRequested();

            await func(debounceToken.Token);
        }
        catch (TaskCanceledException) { }
    }
}

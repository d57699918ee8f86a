/*
 * Restart zeroes a Stopwatch's elapsed time and starts it running again.
 */
using System.Diagnostics;

public static class StopwatchExtensions
{
    public static void Restart(this Stopwatch watch)
    {
        watch.Stop();
        watch.Reset();
        watch.Start();
    }
}

/*
 * Polls a condition every pollInterval ms until it holds, and throws TimeoutException once timeout
 * ms have passed.
 */
using System;
using System.Threading;

namespace Model
{
    public static class PollingHelper
    {
        public static void Wait(int timeout, int pollInterval, Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeout);
            while (!condition())
            {
                // The time is checked only after a failed test. With timeout 1000 and interval
                // 300, the condition is tested at about 0, 300, 600, 900 and 1200 ms, and then the
                // method throws.
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("Condition not met within " + timeout + " ms");
                }

                Thread.Sleep(pollInterval);
            }
        }
    }
}

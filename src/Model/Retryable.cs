/*
 * Runs an action until it succeeds, at most tries times, sleeping delay ms between failures.
 */
using System;
using System.Threading;

namespace Model
{
    public static class Retryable
    {
        public static void Retry(int tries, int delay, Action action)
        {
            // With tries 3, failures on attempts 1 and 2 sleep and retry, and the failure on
            // attempt 3 escapes; tries 0 or 1 allows one attempt.
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    action();
                    return;
                }
                catch (Exception) when (attempt < tries)
                {
                    Thread.Sleep(delay);
                }
            }
        }
    }
}

/*
 * A static log front end that passes each message and its level word to every registered target,
 * in the order they were added.
 */
using System.Collections.Generic;

namespace Model.Logging
{
    public static class Logger
    {
        /// <summary>
        /// Messages logged before any target is added reach nowhere.
        /// </summary>
        static readonly List<ILogTarget> targets = new List<ILogTarget>();

        public static void AddTarget(ILogTarget target)
        {
            targets.Add(target);
        }

        public static void LogInfo(string message)
        {
            Log("INFO", message);
        }

        public static void LogWarning(string message)
        {
            Log("WARNING", message);
        }

        public static void LogError(string message)
        {
            Log("ERROR", message);
        }

        static void Log(string level, string message)
        {
            // A target that throws stops delivery to the targets after it, and the exception
            // reaches the caller.
            foreach (ILogTarget target in targets)
            {
                target.Write(level, message);
            }
        }
    }
}

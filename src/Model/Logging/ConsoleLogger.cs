/*
 * A log target that prints each entry to standard output as "LEVEL: message".
 */
using System;

namespace Model.Logging
{
    public class ConsoleLogger : ILogTarget
    {
        public void Write(string level, string message)
        {
            Console.WriteLine(level + ": " + message);
        }
    }
}

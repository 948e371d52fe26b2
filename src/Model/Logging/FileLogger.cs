/*
 * A log target that appends each entry as one line to a file, prefixed with the local time in
 * sortable ISO form.
 */
using System;
using System.IO;

namespace Model.Logging
{
    public class FileLogger : ILogTarget
    {
        readonly string path;

        public FileLogger(string path)
        {
            this.path = path;
        }

        public void Write(string level, string message)
        {
            File.AppendAllText(path, DateTime.Now.ToString("s") + " " + level + ": " + message + Environment.NewLine);
        }
    }
}

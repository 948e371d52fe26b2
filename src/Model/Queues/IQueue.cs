/*
 * A set of printer names, plus deletion of one printer by name.
 */
using System.Collections.Generic;

namespace Model.Queues
{
    public interface IQueue
    {
        List<string> PrinterNames { get; }

        void Delete(string printerName);
    }
}

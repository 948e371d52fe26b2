/*
 * A serializable group of printer names. Delete removes one print queue through PrintServer and
 * throws ApplicationException when that reports failure; it leaves PrinterNames unchanged.
 */
using System;
using System.Collections.Generic;
using System.Printing;

namespace Model.Queues
{
    public class VirtualPrinter : IQueue
    {
        public List<string> PrinterNames { get; set; } = new List<string>();

        public void Delete(string printerName)
        {
            if (!PrintServer.DeletePrintQueue(printerName))
            {
                throw new ApplicationException("Unable to delete printer " + printerName);
            }
        }
    }
}

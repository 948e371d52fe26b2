// Stand-in for System.Printing's PrintServer (the Windows print spooler): a printer is a registry key.
using Microsoft.Win32;

namespace System.Printing
{
    public class PrintServer
    {
        public static bool DeletePrintQueue(string printQueueName)
        {
            string key = @"SYSTEM\CurrentControlSet\Control\Print\Printers\" + printQueueName;
            bool exists = Registry.LocalMachine.OpenSubKey(key) != null;
            if (exists)
            {
                Registry.LocalMachine.DeleteSubKeyTree(key);
            }

            return exists;
        }
    }
}

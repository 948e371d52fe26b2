/*
 * Copies the legacy installer's serial from its uninstall key into the program's key, and throws
 * ApplicationException when no serial is found.
 */
using System;
using Microsoft.Win32;

namespace Model
{
    public static class SerialNumber
    {
        public static void MigrateLegacySerialNumber()
        {
            // A value that is not a string counts as missing.
            string serial = Registry.GetValue(Settings.LegacyUninstallKey, "Inno Setup: User Info: Serial", null) as string;
            if (serial == null)
            {
                throw new ApplicationException("No legacy serial number");
            }

            Registry.SetValue(Settings.Key, "SerialNumber", serial);
        }
    }
}

/*
 * Defines the service name, the registry key derived from it and the legacy uninstall key.
 */
using System;

namespace Model
{
    public static class Settings
    {
        public const string ServiceName = "pd3service";

        public const string Key = @"HKEY_LOCAL_MACHINE\SOFTWARE\" + ServiceName;

        public static string LegacyUninstallKey
        {
            get
            {
                // On a 64-bit OS the legacy key sits under WOW6432Node, the registry view that
                // 32-bit programs write to.
                string wow6432Node = Environment.Is64BitOperatingSystem ? @"\WOW6432Node" : string.Empty;
                return @"HKEY_LOCAL_MACHINE\SOFTWARE" + wow6432Node + @"\Microsoft\Windows\CurrentVersion\Uninstall\Print Distributor 3_is1";
            }
        }
    }
}

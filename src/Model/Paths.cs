/*
 * Places the log and config files in the application's base directory and uses icacls to grant
 * users modify rights on the config file.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Model
{
    public static class Paths
    {
        static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string InstallLogFile = Path.Combine(Folder, "InstallLog.txt");
        public static readonly string ConfigFile = Path.Combine(Folder, "Config.xml");
        public static readonly string LegacyConfigFile = Path.Combine(Folder, "LegacyConfig.xml");

        public static void SetConfigFilePermissions()
        {
            if (!File.Exists(ConfigFile))
            {
                // icacls fails on a missing file, so an empty configuration is written first.
                new Configuration().Save();
            }

            // *S-1-5-32-545 is the well-known SID of the built-in Users group and :M grants modify
            // access; the quotes keep a path with spaces intact.
            ProcessStartInfo icacls = new ProcessStartInfo("icacls", "\"" + ConfigFile + "\" /grant *S-1-5-32-545:M") { UseShellExecute = false };
            using (Process process = Process.Start(icacls))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new ApplicationException("icacls failed on " + ConfigFile);
                }
            }
        }
    }
}

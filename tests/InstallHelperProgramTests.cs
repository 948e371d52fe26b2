/*
 * End-to-end tests for the install helper. Each test runs the program's entry point with
 * command-line words, then checks the install log the run wrote and the files and registry values
 * it changed. Run clears the log before each call, so each returned text holds one run's messages.
 * The tests share fixed paths and registry keys, and Dispose removes them after every test. The
 * shell scripts, stat and /bin/sleep used here assume a Unix-like host.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Model;
using Xunit;

namespace InstallHelper.Tests
{
    public class InstallHelperProgramTests : IDisposable
    {
        /// <summary>
        /// Printer keys live under this path, so writing a value under Printer plus a name creates
        /// that printer for the printer-deletion code.
        /// </summary>
        const string Printer = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Print\Printers\";
        const string Service = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\" + Settings.ServiceName;
        /// <summary>
        /// Config XML in XmlSerializer's shape, with two virtual printers: A1 and A2, and B1 and
        /// B2.
        /// </summary>
        const string TwoPrinters = "<Configuration><VirtualPrinters><VirtualPrinter><PrinterNames><string>A1</string><string>A2</string></PrinterNames></VirtualPrinter>"
            + "<VirtualPrinter><PrinterNames><string>B1</string><string>B2</string></PrinterNames></VirtualPrinter></VirtualPrinters></Configuration>";
        /// <summary>
        /// A fresh temp directory per test instance; xUnit builds one instance per test, so tests
        /// do not share it.
        /// </summary>
        readonly string dir = Directory.CreateDirectory(Path.GetTempPath() + Guid.NewGuid()).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
            File.Delete(Paths.ConfigFile);
            File.Delete(Paths.LegacyConfigFile);
            File.Delete(Paths.InstallLogFile);
            foreach (string key in new[] { Service, Settings.LegacyUninstallKey, Settings.Key, Printer + "A1", Printer + "A2", Printer + "B1", Printer + "B2" })
            {
                // Substring(19) drops "HKEY_LOCAL_MACHINE\" (18 letters plus the backslash) to
                // give a path relative to Registry.LocalMachine; false skips keys that don't
                // exist.
                Registry.LocalMachine.DeleteSubKeyTree(key.Substring(19), false);
            }
        }

        static string Run(params string[] args)
        {
            File.Delete(Paths.InstallLogFile);
            // The entry point takes the argument array as its single parameter, so the array is
            // wrapped in an object[].
            typeof(Paths).Assembly.EntryPoint.Invoke(null, new object[] { args });
            return File.ReadAllText(Paths.InstallLogFile);
        }

        [Fact]
        public void MissingOrUnknownCommandIsLogged()
        {
            Assert.Contains("No argument", Run());
            Assert.Contains("Unrecognised command.", Run("Foo"));
        }

        [Fact]
        public void UpdateConfigUpgradesLegacyFileOnce()
        {
            Assert.Contains("No legacy config file to upgrade.", Run("UpdateConfig"));
            File.WriteAllText(Paths.LegacyConfigFile, TwoPrinters);
            Run("UpdateConfig");
            Assert.Equal(new[] { "B1", "B2" }, Configuration.Load().VirtualPrinters[1].PrinterNames);
            string modern = File.ReadAllText(Paths.ConfigFile);
            Assert.Contains("Modern config file already exists.", Run("UpdateConfig"));
            Assert.Equal(modern, File.ReadAllText(Paths.ConfigFile));
        }

        [Fact]
        public void SetConfigFilePermissionsLetsAllWriteConfig()
        {
            Run("SetConfigFilePermissions");
            // Reads the config file's mode string; -rw-rw-rw- means everyone may read and write
            // it.
            Process stat = Process.Start(new ProcessStartInfo("stat", "-c %A " + Paths.ConfigFile) { UseShellExecute = false, RedirectStandardOutput = true });
            Assert.Equal("-rw-rw-rw-", stat.StandardOutput.ReadLine());
        }

        [Fact]
        public void RemovePrintersDeletesEachPrinterThenConfig()
        {
            File.WriteAllText(Paths.ConfigFile, TwoPrinters);
            // No printer keys exist yet, so deleting the first listed printer fails and its error
            // is logged.
            Assert.Contains("Unable to delete printer A1", Run("RemovePrinters"));
            foreach (string name in new[] { "A1", "A2", "B1", "B2" })
            {
                Registry.SetValue(Printer + name, "Name", name);
            }

            Run("RemovePrinters");
            // Once every delete succeeds, the config file itself is removed.
            Assert.False(File.Exists(Paths.ConfigFile));
            Assert.Null(Registry.GetValue(Printer + "B2", "Name", null));
        }

        [Fact]
        public void ServiceIsInstalledStoppedAndRemoved()
        {
            Assert.Contains("Service does not exist", Run("StopService"));
            Assert.Contains("Incorrect number of arguments to InstallService", Run("InstallService"));
            Run("InstallService", "/opt/service.exe");
            // 4 is SERVICE_RUNNING, so installing leaves the service running.
            Assert.Equal(4, Registry.GetValue(Service, "State", null));
            Assert.Contains("Service already installed", Run("InstallService", "/opt/service.exe"));
            Run("StopService");
            Assert.Contains("Service already stopped", Run("StopService"));
            Run("RemoveService");
            Assert.Contains("Service not installed, no need to remove", Run("RemoveService"));
        }

        [Fact]
        public void UninstallLegacyVersionStopsOrKillsServiceAndRunsUninstaller()
        {
            Assert.Contains("No InstallLocation available", Run("UninstallLegacyVersion"));
            string exe = dir + "/pd3service.exe";
            // A fake uninstaller that appends its arguments to a .log file, so each call leaves
            // one line.
            File.WriteAllText(exe + ".sh", "#!/bin/sh\necho $@ >> " + exe + ".log\n");
            Process.Start("chmod", "+x " + exe + ".sh").WaitForExit();
            Registry.SetValue(Settings.LegacyUninstallKey, "InstallLocation", dir);
            Registry.SetValue(Settings.LegacyUninstallKey, "UninstallString", exe + ".sh");
            // Runs a copy of sleep under the service's name for 60 seconds, so the command finds a
            // process to kill.
            File.Copy("/bin/sleep", dir + "/pd3service");
            Process legacyService = Process.Start(dir + "/pd3service", "60");
            Assert.Contains("Killing process pd3service", Run("UninstallLegacyVersion"));
            Assert.True(legacyService.HasExited);

            // On the second pass the installed, running service is stopped instead of killed, and
            // the service executable is deleted.
            Run("InstallService", exe);
            File.WriteAllText(exe, "");
            Assert.Contains("Service Stopped", Run("UninstallLegacyVersion"));
            Assert.False(File.Exists(exe));
            // Each pass ran the uninstaller once, with the silent and no-restart flags.
            Assert.Equal("/VERYSILENT /NORESTART\n/VERYSILENT /NORESTART\n", File.ReadAllText(exe + ".log"));
        }

        [Fact]
        public void MigrateRegistrySettingsCopiesLegacySerial()
        {
            Run("MigrateRegistrySettings");
            // Without a legacy serial, the program's key gets no SerialNumber.
            Assert.Null(Registry.GetValue(Settings.Key, "SerialNumber", null));
            Registry.SetValue(Settings.LegacyUninstallKey, "Inno Setup: User Info: Serial", "1234");
            Run("MigrateRegistrySettings");
            Assert.Equal("1234", Registry.GetValue(Settings.Key, "SerialNumber", null));
        }

        [Fact]
        public void CreateTrialKeyWritesTodaysTrialKeyOnce()
        {
            Run("CreateTrialKey");
            Assert.Equal("TRIAL-" + DateTime.Today.ToString("yyyy-MM-dd"), Registry.GetValue(Settings.Key, "KeyCode", null));
            // An existing code is kept, whatever its content.
            Registry.SetValue(Settings.Key, "KeyCode", "existing");
            Run("CreateTrialKey");
            Assert.Equal("existing", Registry.GetValue(Settings.Key, "KeyCode", null));
        }
    }
}

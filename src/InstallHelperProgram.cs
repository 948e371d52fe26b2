/*
 * A command-line helper for an installer that runs exactly one setup step per invocation. Main
 * registers console and file logging, then ParseCommandLine dispatches on the first argument to
 * steps that update or delete configuration, install, stop or remove the Windows service, remove
 * virtual printers, create a trial key or uninstall a legacy version. Any exception from a step is
 * caught in Main and only its message is logged. Steps share nothing but the logger, the
 * configuration and files on disk. UninstallLegacyVersion reuses StopService before it deletes the
 * legacy executable.
 */
using Model;
using Model.Logging;
using Model.Queues;
using Model.ServiceStatus;
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace InstallHelper
{
    static class InstallHelperProgram
    {
        static void Main(string[] args)
        {
            try
            {
                Console.WriteLine();
                // Both log targets are added before any command runs, so errors raised while
                // parsing or executing reach the console and the install log file.
                Logger.AddTarget(new ConsoleLogger());
                Logger.AddTarget(new FileLogger(Paths.InstallLogFile));

                ParseCommandLine(args);
            }
            catch (Exception ex)
            {
                // Only the message is logged, with no stack trace, and because Main returns void
                // the process still exits with code 0 after a failure.
                Logger.LogError(ex.Message);
            }
        }

        static void ParseCommandLine(string[] args)
        {
            // With no arguments this throws, and Main catches it and logs "No argument".
            if(args.Length < 1)
            {
                throw new ApplicationException("No argument");
            }

            // String switch matching is exact and case-sensitive, so "updateconfig" falls through
            // to the default case.
            switch (args[0])
            {
                case "UpdateConfig":
                    UpdateConfig();
                    break;

                case "UninstallLegacyVersion":
                    UninstallLegacyVersion();
                    break;
                
                case "MigrateRegistrySettings":
                    MigrateRegistrySettings();
                    break;

                case "InstallService":
                    // Only this command gets the whole array, because it reads args[1]; every
                    // other command ignores extra arguments.
                    InstallService(args);
                    break;

                case "StopService":
                    StopService();
                    break;

                case "RemoveService":
                    RemoveService();
                    break;

                case "SetConfigFilePermissions":
                    Logger.LogInfo("Setting config file permissions");
                    Paths.SetConfigFilePermissions();
                    break;

                case "RemovePrinters":
                    RemovePrinters();
                    break;

                case "CreateTrialKey":
                    CreateTrialKey();
                    break;

                default:
                    throw new ApplicationException("Unrecognised command.");
            }
        }

        static void CreateTrialKey()
        {
            Logger.LogInfo("Creating trial key");
            KeyCodeManager.CreateTrialKeycodeIfDoesntExist();
            Logger.LogInfo("Trial key created");
        }

        static void RemovePrinters()
        {
            Logger.LogInfo("Removing virtual printers");
            Configuration configuration = Configuration.Load();
            // OfType keeps only entries that implement IQueue and drops nulls, so any other
            // virtual printer type is skipped and never deleted.
            foreach (IQueue virtualPrinter in configuration.VirtualPrinters.OfType<IQueue>())
            {
                foreach (string printerName in virtualPrinter.PrinterNames)
                {
                    Logger.LogInfo("Removing virtual printer " + printerName);
                    virtualPrinter.Delete(printerName);
                    Logger.LogInfo("Printer removed");
                }
            }

            // The file is deleted only after the printers are removed, because the printer list is
            // read from this configuration; deleting it first would lose the names.
            Logger.LogInfo("Deleting configuration");
            File.Delete(Paths.ConfigFile);
            Logger.LogInfo("Configuration deleted");
        }

        private static void RemoveService()
        {
            // This is a no-op with a warning when the service is absent, so running RemoveService
            // twice does not fail.
            if (!WindowsServiceInstaller.IsServiceInstalled())
            {
                Logger.LogWarning("Service not installed, no need to remove");
                return;
            }
        
            Logger.LogInfo("Removing Windows service");
            WindowsServiceInstaller.Uninstall();
            Logger.LogInfo("Windows Service removed");
        }

        private static void InstallService(string[] args)
        {
            // An existing install returns early, so neither the permissions step nor Start runs
            // again.
            if (WindowsServiceInstaller.IsServiceInstalled())
            {
                Logger.LogWarning("Service already installed");
                return;
            }

            // For example, "InstallService X" passes X to Install, while a bare "InstallService"
            // logs an error and installs nothing.
            if (args.Length < 2)
            {
                Logger.LogError("Incorrect number of arguments to InstallService");
                return;
            }

            Logger.LogInfo("Installing Windows service.");
            WindowsServiceInstaller.Install(args[1]);
            // Permissions are set after the service is installed and before it is started.
            Paths.SetConfigFilePermissions();
            WindowsServiceInstaller.Start();
            Logger.LogInfo("Windows Service Installed");
        }

        private static void MigrateRegistrySettings()
        {
            SerialNumber.MigrateLegacySerialNumber();
            Logger.LogInfo("Registry settings migrated");
        }

        private static void UninstallLegacyVersion()
        {
            string uninstallKey = Settings.LegacyUninstallKey;
            // Registry.GetValue returns null when the key is missing and the given default, here
            // null, when the value is missing; "as string" also yields null for non-string data,
            // so all three cases throw below.
            string installLocation = Registry.GetValue(uninstallKey, "InstallLocation", null) as string;
            if(installLocation == null)
            {
                throw new ApplicationException("No InstallLocation available");
            }
            string uninstallString = Registry.GetValue(uninstallKey, "UninstallString", null) as string;
            if (uninstallString == null)
            {
                throw new ApplicationException("No uninstall available");
            }

            try
            {
                // If the service is not running, StopService returns without throwing and the kill
                // fallback is skipped.
                StopService();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
                Logger.LogWarning("Killing process pd3service");
  
                // Only the first process with that name is killed; any others are left running.
                System.Diagnostics.Process legacyService = System.Diagnostics.Process.GetProcessesByName("pd3service").FirstOrDefault();
                if (legacyService == null)
                {
                    throw new ApplicationException("Unable to find legacy service process to kill");
                }
                
                legacyService.Kill();
                
                // Kill only requests termination; waiting up to 30 seconds makes sure the process
                // is really gone before its executable is deleted.
                if(!legacyService.WaitForExit(30*1000))
                {
                    throw new ApplicationException("Unable to kill legacy process");
                }
            }

            // Deleting the executable only succeeds once the legacy service process has released
            // it, so this retries up to 10 times, a second apart, in case the handle
            // outlives the stop or kill.
            Retryable.Retry(10, 1000, () => File.Delete(Path.Combine(installLocation, "pd3service.exe")));
 
            Logger.LogInfo("Uninstalling legacy version");
            // Process.Start can return null, hence the null-conditional. Waiting for the
            // uninstaller means the final log line is written only after it exits.
            System.Diagnostics.Process.Start(uninstallString, "/VERYSILENT /NORESTART")?.WaitForExit();
            Logger.LogInfo("Legacy version uninstalled");
        }

        private static void StopService()
        {
            // A fresh status manager is taken from the factory on each call, so the running check
            // reflects the current state.
            if (!ServiceStatusManagerFactory.GetServiceStatusManager().IsRunning())
            {
                // stopping a non-running service isn't an error as it may be turned off for other reasons
                Logger.LogWarning("Service already stopped");
                return;
            }

            Logger.LogInfo("Stopping service");
            ServiceStatusManagerFactory.GetServiceControl().Stop();
            // Stop only sends the request, so this polls the service state until it reports
            // SERVICE_STOPPED, for up to 30 seconds.
            PollingHelper.Wait(30000, 10, () => WindowsServiceInstaller.Status().dwCurrentState == obnovel.winsvc.Enumerations.SERVICE_STATE.SERVICE_STOPPED);
            Logger.LogInfo("Service Stopped");
        }

        private static void UpdateConfig()
        {
            // This refuses to overwrite an existing modern config file, so rerunning UpdateConfig
            // after a successful upgrade throws instead of replacing it.
            if (File.Exists(Paths.ConfigFile))
            {
                throw new ApplicationException("Modern config file already exists.");
            }

            if (!File.Exists(Paths.LegacyConfigFile))
            {
                throw new ApplicationException("No legacy config file to upgrade.");
            }

            // The two checks above ensure this load-and-save runs only when the legacy file exists
            // and the modern one does not.
            Configuration configuration = Configuration.Load();
            configuration.Save();
            Logger.LogInfo("Configuration updated");
        }
    }
}

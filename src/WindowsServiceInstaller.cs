/*
 * Thin wrappers that check, create, delete, start and query the one service named in Settings
 * through ServiceControlManager. Nothing here checks whether the service exists first, so errors
 * for a missing or duplicate service come from ServiceControlManager.
 */
using Model;
using obnovel.winsvc;

namespace InstallHelper
{
    static class WindowsServiceInstaller
    {
        public static bool IsServiceInstalled()
        {
            return ServiceControlManager.ServiceExists(Settings.ServiceName);
        }

        public static void Install(string path)
        {
            ServiceControlManager.CreateService(Settings.ServiceName, path);
        }

        public static void Uninstall()
        {
            ServiceControlManager.DeleteService(Settings.ServiceName);
        }

        public static void Start()
        {
            ServiceControlManager.StartService(Settings.ServiceName);
        }

        public static SERVICE_STATUS Status()
        {
            return ServiceControlManager.QueryServiceStatus(Settings.ServiceName);
        }
    }
}

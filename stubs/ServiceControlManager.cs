// Stand-in for the Windows service control manager library: a service is a registry key.
using System.ComponentModel;
using Microsoft.Win32;
using obnovel.winsvc.Enumerations;

namespace obnovel.winsvc
{
    public static class ServiceControlManager
    {
        const string ServicesKey = @"SYSTEM\CurrentControlSet\Services\";

        public static bool ServiceExists(string serviceName)
        {
            return Registry.LocalMachine.OpenSubKey(ServicesKey + serviceName) != null;
        }

        public static void CreateService(string serviceName, string binaryPath)
        {
            Registry.LocalMachine.CreateSubKey(ServicesKey + serviceName).SetValue("ImagePath", binaryPath);
            StopService(serviceName);
        }

        public static void DeleteService(string serviceName)
        {
            QueryServiceStatus(serviceName);
            Registry.LocalMachine.DeleteSubKeyTree(ServicesKey + serviceName);
        }

        /// <summary>
        /// Here starting only records the running state in the registry; the Windows service
        /// control manager would launch the service's executable.
        /// </summary>
        public static void StartService(string serviceName)
        {
            OpenService(serviceName).SetValue("State", (int)SERVICE_STATE.SERVICE_RUNNING);
        }

        public static void StopService(string serviceName)
        {
            OpenService(serviceName).SetValue("State", (int)SERVICE_STATE.SERVICE_STOPPED);
        }

        public static SERVICE_STATUS QueryServiceStatus(string serviceName)
        {
            return new SERVICE_STATUS { dwCurrentState = (SERVICE_STATE)(int)OpenService(serviceName).GetValue("State") };
        }

        static RegistryKey OpenService(string serviceName)
        {
            // 1060: ERROR_SERVICE_DOES_NOT_EXIST
            return Registry.LocalMachine.OpenSubKey(ServicesKey + serviceName, true) ?? throw new Win32Exception(1060);
        }
    }
}

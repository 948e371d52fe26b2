/*
 * Implements both service contracts for the service named in Settings through
 * ServiceControlManager. IsRunning is true only in the running state, so any other state counts as
 * not running.
 */
using obnovel.winsvc;
using obnovel.winsvc.Enumerations;

namespace Model.ServiceStatus
{
    public class WindowsServiceStatusManager : IServiceStatusManager, IServiceControl
    {
        public bool IsRunning()
        {
            return ServiceControlManager.QueryServiceStatus(Settings.ServiceName).dwCurrentState == SERVICE_STATE.SERVICE_RUNNING;
        }

        public void Stop()
        {
            ServiceControlManager.StopService(Settings.ServiceName);
        }
    }
}

// Stand-in for the service control manager library: a service's status.
using obnovel.winsvc.Enumerations;

namespace obnovel.winsvc
{
    public struct SERVICE_STATUS
    {
        public SERVICE_STATE dwCurrentState;
    }
}

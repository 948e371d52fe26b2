// Stand-in for the service control manager library: service states.
namespace obnovel.winsvc.Enumerations
{
    public enum SERVICE_STATE
    {
        SERVICE_STOPPED = 1,
        SERVICE_RUNNING = 4
    }
}

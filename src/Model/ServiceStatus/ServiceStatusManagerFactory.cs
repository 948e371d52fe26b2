/*
 * Hands out the Windows implementation for both service contracts, a new instance on each call.
 */
namespace Model.ServiceStatus
{
    public static class ServiceStatusManagerFactory
    {
        public static IServiceStatusManager GetServiceStatusManager()
        {
            return new WindowsServiceStatusManager();
        }

        public static IServiceControl GetServiceControl()
        {
            return new WindowsServiceStatusManager();
        }
    }
}

/*
 * The contract for asking whether the program's service is running.
 */
namespace Model.ServiceStatus
{
    public interface IServiceStatusManager
    {
        bool IsRunning();
    }
}

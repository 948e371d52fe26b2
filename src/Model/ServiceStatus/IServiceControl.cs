/*
 * The contract for stopping the program's service, kept apart from status queries.
 */
namespace Model.ServiceStatus
{
    public interface IServiceControl
    {
        void Stop();
    }
}

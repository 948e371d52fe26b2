/*
 * The sink that Logger hands each entry to, as a level word and a message.
 */
namespace Model.Logging
{
    public interface ILogTarget
    {
        void Write(string level, string message);
    }
}

/*
 * Minimal logging contract that takes a single message string.
 */
namespace PrivaLor
{
    public interface ILogger
    {
        void Log(string message);
    }
}

/*
 * Declares a progress-reporting state that exposes only a message.
 */
namespace SolidQueue
{
    using Serilog;

    internal interface IProgressBarUserState
    {
        string Message { get; }
    }
}

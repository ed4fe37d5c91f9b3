/*
 * Adds a version key, a launch timeout and a limit on minutes without response to the queue
 * settings.
 */
using PrivaLor.SolidWorks;

namespace SolidQueue
{
    public interface ISolidWorksProcessingQueueSettings : IFileProcessingQueueSettings
    {
        SolidWorksVersionRegistryKey SolidWorksVersion { get; }

        int TimeoutForLaunch { get; }

        int MinutesWithoutResponse { get; }
    }
}

/*
 * Read-only options for a file processing queue, exposed as getters so consumers cannot change
 * them.
 */
namespace SolidQueue
{
    public interface IFileProcessingQueueSettings
    {
        bool OpenFilesReadOnly { get; }
        int MaxAttemptsPerModel { get; }
        int FilesBetweenRestart { get; }
        bool CloseApplicationAfterProcessing { get; }
        bool SaveVirtualComponents { get; }

    }
}

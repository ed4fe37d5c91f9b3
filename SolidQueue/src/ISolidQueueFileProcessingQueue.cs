/*
 * Extends the file processing queue contract with access to its queue data.
 */
namespace SolidQueue
{
    public interface ISolidQueueFileProcessingQueue : IFileProcessingQueue
    {
        SolidQueueFileProcessingQueueData Data { get; }
    }
}

/*
 * Pairs a file with a settable flag marking it as being processed.
 */
namespace SolidQueue
{
    public interface IProcessingFile
    {
        IFile File { get; }

        bool IsProcessing { get; set; }
    }
}

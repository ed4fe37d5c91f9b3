/*
 * Combines the processing-file contracts with change notification and a settable in-progress flag.
 */
using System.ComponentModel;

namespace SolidQueue;

public interface IProcessingFileItemShared : ISolidQueueProcessingFile, IProcessingFile, INotifyPropertyChanged
{
    bool IsProcessing { get; set; }
}

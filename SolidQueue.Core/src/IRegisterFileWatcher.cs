using System;
using System.IO;

namespace SolidQueue
{
    /// <summary>
    /// Watches a folder while a task exports to it and registers each file that appears there with
    /// the task's document manager. Disposing it stops the watch.
    /// </summary>
    public interface IRegisterFileWatcher : IDisposable
    {
        /// <summary>
        /// Task the registered files are recorded against
        /// </summary>
        ISolidQueueTask Task { get; }

        /// <summary>
        /// Queued file being processed when the files were exported
        /// </summary>
        IProcessingFile ProcessingFileItem { get; }

        /// <summary>
        /// Logger that receives the registration messages
        /// </summary>
        IReportLogger Logger { get; }

        /// <summary>
        /// Underlying watcher on the export folder
        /// </summary>
        FileSystemWatcher FileSystemWatcher { get; }
    }
}

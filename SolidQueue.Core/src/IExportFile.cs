namespace SolidQueue
{
    /// <summary>
    /// Generic interface object to represent an exported file from a task
    /// </summary>
    public interface IExportFile
    {
        /// <summary>
        /// Absolute file path to the exported file.
        /// </summary>
        string FilePath { get; }

        /// <summary>
        /// Task which created this generated file.
        /// </summary>
        public ISolidQueueTask? Task { get; }

        /// <summary>
        /// Source file document which was used to export and create the above file
        /// </summary>
        public IFile? File { get; }
    }
}

namespace SolidQueue
{
    /// <summary>
    /// Generic interface object to represent a SolidWorks document.
    /// This could be either SwDocument (SW Application execution) or DmDocument (Document Manager execution);
    /// </summary>
    public interface IDocument
    {
        /// <summary>
        /// Document name without extension present
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Absolute File path for where this document reside    
        /// </summary>
        string FilePath { get; }

        /// <summary>
        /// Task which created this document.
        /// </summary>
        public ISolidQueueTask Task { get; }

        /// <summary>
        /// Save to FilePath and close the document
        /// </summary>
        /// <param name="logger"></param>
        bool SaveAndClose(IReportLogger logger);
    }
}

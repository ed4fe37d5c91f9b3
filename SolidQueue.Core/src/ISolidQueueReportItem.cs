namespace SolidQueue
{
    /// <summary>
    /// Generic report item for information logged per Condition and Task performed against a file processed. 
    /// </summary>
    public interface ISolidQueueReportItem : IReportItem
    {
        /// <summary>
        /// File reference associated with this report item
        /// </summary>
        public IBatchFileItem File { get; }

        /// <summary>
        /// Task associated with this report item
        /// </summary>
        public ISolidQueueTask? Task { get; }

        /// <summary>
        /// Condition associated with this report item
        /// </summary>
        public ISolidQueueCondition? Condition { get; }

        /// <summary>
        /// Does any of the properties inside the report item contain the following text
        /// </summary>
        /// <param name="searchText"></param>
        bool Contains(string searchText);
    }
}

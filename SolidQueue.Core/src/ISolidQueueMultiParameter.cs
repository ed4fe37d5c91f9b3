using System.Collections.Generic;

namespace SolidQueue
{
    /// <summary>
    /// Generic wrapper object to specify and store multiple values inside a single item, allowing the end user to modify
    /// the configurable values inside a DataGridView control.
    /// </summary>
    public interface ISolidQueueMultiParameter : ISolidQueueParameterRow
    {
        /// <summary>
        /// List of parameters included
        /// </summary>
        IEnumerable<SolidQueueMultiParameterItem> Parameters { get; }

        /// <summary>
        /// Get value by position
        /// </summary>
        /// <param name="index"></param>
        SolidQueueMultiParameterItem this[int index] { get; }

        /// <summary>
        /// Returns the total number of parameters inside
        /// </summary>
        int ParameterCount { get; }

        /// <summary>
        /// Get multi parameter item by id
        /// </summary>
        /// <param name="id"></param>
        SolidQueueMultiParameterItem GetParameterItem(string id);
    }
}

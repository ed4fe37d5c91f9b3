using System.ComponentModel;

namespace SolidQueue
{
    /// <summary>
    /// Generic interface object to store attributes which are consistent between a single parameter and multi parameter item,
    /// both used by conditions and tasks.
    /// </summary>
    public interface ISolidQueueParameterRow : IDataErrorInfo
    {
        /// <summary>
        /// Unique Id (per task and/or condition)
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Title, this is the display name which is shown in the UI
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Category for filters / catgories. For example: filter SolidWorks Description - DrawingView may have the category as Desigh Table.
        /// Categories are automatically created; and should be uniquely picked once listed.
        /// </summary>
        string Category { get; }

        /// <summary>
        /// Description
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Does this object control appear enabled in the UI.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Does this object control appear visible in the UI
        /// </summary>
        bool Visible { get; set; }

        /// <summary>
        /// Index in the TreeView UI ordering
        /// </summary>
        int SortOrder { get; set; }

        /// <summary>
        /// Property changed event 
        /// </summary>
        event PropertyChangedEventHandler? PropertyChanged;
    }
}

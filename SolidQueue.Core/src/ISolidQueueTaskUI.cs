using System;
using System.ComponentModel;

namespace SolidQueue
{
    /// <summary>
    /// Task interface to that allows any task to specify extended UI functionality
    /// </summary>
    public interface ISolidQueueTaskUI : ISolidQueueTask, ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// Type of UI control (inherits BaseView) to create for this task
        /// </summary>
        Type CustomViewType { get; }

        /// <summary>
        /// ViewModel passed to the UI control storing data from the Task
        /// </summary>
        object CustomViewModel { get; }
    }
}

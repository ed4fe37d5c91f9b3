/*
 * View model holding the task whose parameters are shown; setting it also raises a change for
 * TaskSelected, which is true whenever a task is set.
 */
using PrivaLor.WpfHelper;

namespace SolidQueue.UI {
    internal class TaskParametersViewViewModel : ViewModelBase
    {
        public ISolidQueueTask Task
        {
            get => _task;
            set
            {
                SetProperty(ref _task, value);
                NotifyPropertyChanged(nameof(TaskSelected));
            }
        }
        private ISolidQueueTask _task;

        public bool TaskSelected => Task != null;
    }
}

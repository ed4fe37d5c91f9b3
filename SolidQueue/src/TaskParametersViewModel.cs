/*
 * Holds the task whose parameters are shown and opens help for it; the help command is enabled
 * only while a task is set.
 */
using PrivaLor.WpfHelper;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace SolidQueue
{
    internal class TaskParametersViewModel : ViewModelBase
    {
        #region Private Fields

        private ISolidQueueTask _task;
        private ICommand _openHelp;

        #endregion

        #region Properties

        public ISolidQueueTask Task
        {
            get => _task;
            set
            {
                SetProperty(ref _task, value, nameof(Task));
                // TaskSelected is computed from Task, so its change has to be raised here for
                // bindings to refresh.
                NotifyPropertyChanged(nameof(TaskSelected));
            }
        }

        public bool TaskSelected => Task != null;

        #endregion

        #region Commands

        public ICommand OpenHelp
        {
            get
            {
                return _openHelp ??= new RelayCommand(() =>
                {
                    // Help is looked up from the task object itself, not from a topic string.
                    HelpFileHelper.OpenHelp(Task);
                }, () => TaskSelected);
            }
        }

        #endregion
    }
}

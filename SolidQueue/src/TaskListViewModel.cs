/*
 * Holds the task collection and the selected task for a task list, and raises a change for
 * TaskSelected whenever the selection is set. Replacing the collection also hands it to the active
 * project, so both point at the same collection.
 */
using PrivaLor.WpfHelper;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace SolidQueue
{
    internal class TaskListViewModel : ViewModelBase
    {
        private ISolidQueueTask _selectedItem;
        private ObservableCollection<ISolidQueueTask> _taskList;
        private ICommand _openHelp;
        private ICommand _clearAllCommand;

        public TaskListViewModel(ObservableCollection<ISolidQueueTask> tasks, SolidQueueTierE tier)
        {
            // A null collection is rejected at construction; later assignments through TaskList
            // are not checked.
            _taskList = tasks ?? throw new ArgumentNullException(nameof(tasks));
            Tier = tier;
        }

        public SolidQueueTierE Tier { get; }

        public bool TaskSelected => SelectedTask != null;

        public ISolidQueueTask SelectedTask
        {
            get => _selectedItem;
            set
            {
                SetProperty(ref _selectedItem, value, nameof(SelectedTask));
                // Raised on every set, even when the selection did not change.
                NotifyPropertyChanged(nameof(TaskSelected));
            }
        }

        public ObservableCollection<ISolidQueueTask> TaskList
        {
            get => _taskList;
            set
            {
                SetProperty(ref _taskList, value, nameof(TaskList));
                // Runs on every set, even when SetProperty found the same value.
                API.ActiveProject.Tasks = TaskList;
            }
        }

        #region Commands

        public ICommand OpenHelp
        {
            get
            {
                return _openHelp ??= new RelayCommand<string>((topic) =>
                {
                    HelpFileHelper.OpenHelp(topic);
                });
            }
        }

        public ICommand ClearAllCommand
        {
            get
            {
                return _clearAllCommand ??= new RelayCommand(() =>
                {
                    // A new collection is assigned instead of calling Clear, so the change goes
                    // through the setter and reaches the active project.
                    TaskList = new ObservableCollection<ISolidQueueTask>();
                }
                , () => TaskList != null && TaskList.Any());
            }
        }

        #endregion
    }
}

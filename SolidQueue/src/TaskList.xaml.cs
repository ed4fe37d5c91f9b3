/*
 * Creates its own task list view model over a new empty collection and the current tier, and makes
 * it the control's data context.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace SolidQueue
{
    public partial class TaskList : UserControl
    {
        internal TaskListViewModel ViewModel { get; } = new TaskListViewModel(new ObservableCollection<ISolidQueueTask>(), API.Tier);
        
        public TaskList()
        {
            InitializeComponent();

            DataContext = ViewModel;
        }
    }
}

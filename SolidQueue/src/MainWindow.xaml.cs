using MahApps.Metro.Controls;
using System.ComponentModel;

namespace SolidQueue
{
    /// <summary>
    /// The program's window: the project's file queue, the toolbox, the task list with the selected
    /// task's parameters, and the project, run and program commands.
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        internal MainWindowViewModel ViewModel { get; }

        public MainWindow(SolidQueueTierE tier, bool showVersion)
        {
            InitializeComponent();
            ViewModel = new MainWindowViewModel(tier, showVersion, this);
            DataContext = ViewModel;
        }

        /// <summary>
        /// Closing with unsaved changes asks first, as a new project or a licence change does.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (API.ActiveProjectHasUnsavedChanges(ViewModel.Tier) &&
                WPFCustomMessageBox.CustomMessageBox.ShowOKCancel("There are unsaved changes that will be lost.", "Exit", "Discard Changes", "Cancel", icon: System.Windows.MessageBoxImage.Warning) != System.Windows.MessageBoxResult.OK)
            {
                e.Cancel = true;
            }

            base.OnClosing(e);
        }
    }
}

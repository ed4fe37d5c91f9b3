/*
 * Shows the update window, bound to a view model built around the supplied update checker.
 */
using System.Windows;
using MahApps.Metro.Controls;

namespace SolidQueue
{
    public partial class UpdateWindow : MetroWindow
    {
        internal UpdateWindowViewModel ViewModel { get; }

        public UpdateWindow(UpdateChecker updateChecker)
        {
            InitializeComponent();
            ViewModel = new UpdateWindowViewModel(updateChecker);
            DataContext = ViewModel;
        }
    }
}

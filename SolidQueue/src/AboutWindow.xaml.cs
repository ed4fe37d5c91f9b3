/*
 * Shows the About window, building its view model from the given tier and update checker and
 * binding it as the data context.
 */
using System.Windows;
using MahApps.Metro.Controls;

namespace SolidQueue
{
    public partial class AboutWindow : MetroWindow
    {
        internal AboutWindowViewModel ViewModel { get; }

        public AboutWindow(SolidQueueTierE tier, UpdateChecker updateChecker)
        {
            InitializeComponent();
            ViewModel = new AboutWindowViewModel(tier, updateChecker);
            DataContext = ViewModel;
        }
    }
}

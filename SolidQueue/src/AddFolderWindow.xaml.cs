/*
 * Shows the add-folder window, bound to a view model created for the given tier.
 */
using MahApps.Metro.Controls;

namespace SolidQueue
{
    public partial class AddFolderWindow : MetroWindow
    {
        internal AddFolderWindowViewModel ViewModel { get; }

        public AddFolderWindow(SolidQueueTierE tier)
        {
            InitializeComponent();
            ViewModel = new AddFolderWindowViewModel(tier);
            DataContext = ViewModel;
        }
    }
}

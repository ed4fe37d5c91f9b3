/*
 * Shows the license transfer window, bound to a view model created when the window is constructed.
 */
using System.Windows;
using MahApps.Metro.Controls;

namespace SolidQueue
{
    public partial class TransferLicenseWindow : MetroWindow
    {
        internal TransferLicenseWindowViewModel ViewModel { get; } = new TransferLicenseWindowViewModel();

        public TransferLicenseWindow()
        {
            InitializeComponent();
            DataContext = ViewModel;
        }
    }
}

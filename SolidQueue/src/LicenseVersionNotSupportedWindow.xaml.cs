/*
 * Shows a window bound to a view model created at field initialization, before InitializeComponent
 * runs, and set as its data context.
 */
using Serilog;

namespace SolidQueue
{
    using MahApps.Metro.Controls;

    public partial class LicenseVersionNotSupportedWindow : MetroWindow
    {
        internal LicenseVersionNotSupportedWindowViewModel ViewModel { get; } = new LicenseVersionNotSupportedWindowViewModel();

        public LicenseVersionNotSupportedWindow()
        {
            InitializeComponent();
            DataContext = ViewModel;
        }
    }
}

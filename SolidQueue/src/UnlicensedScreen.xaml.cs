/*
 * Shows the unlicensed-product window for a product name, giving its view model both this window
 * and the name.
 */
using System.Windows;
using MahApps.Metro.Controls;
using Serilog;

namespace SolidQueue
{
    public partial class UnlicensedScreen : MetroWindow
    {
        internal UnlicensedScreenWindowViewModel ViewModel { get; }

        public UnlicensedScreen(string productName)
        {
            InitializeComponent();
            ViewModel = new UnlicensedScreenWindowViewModel(this, productName);
            DataContext = ViewModel;
        }
    }
}

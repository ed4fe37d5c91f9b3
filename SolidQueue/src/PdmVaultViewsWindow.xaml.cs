/*
 * Shows a selection window whose view model is created with the window and used as its data
 * context.
 */
using System.Windows;
using System.Windows.Input;
using MahApps.Metro.Controls;

namespace SolidQueue
{
    internal partial class PdmVaultViewsWindow : MetroWindow
    {
        public PdmVaultViewsWindowViewModel ViewModel { get; } = new PdmVaultViewsWindowViewModel();

        public PdmVaultViewsWindow()
        {
            InitializeComponent();
            DataContext = ViewModel;
        }

        /// <summary>
        /// Double-clicking a list item accepts the window by running the accept command with this
        /// window as its parameter.
        /// </summary>
        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ViewModel.AcceptWindow.Execute(this);
        }
    }
}

/*
 * Shows a window of component files to add to a given file, along with a warning message; the view
 * model built from these arguments is the binding data context.
 */
using System.Collections.Generic;
using System.Windows;
using MahApps.Metro.Controls;

namespace SolidQueue
{
    internal partial class AddComponentsWindow : MetroWindow
    {
        internal AddComponentsWindowViewModel ViewModel { get; }

        public AddComponentsWindow(IFile file, IEnumerable<ComponentFileToAddViewModel> components, string warningMessage)
        {
            InitializeComponent();
            ViewModel = new AddComponentsWindowViewModel(file, components, warningMessage);
            DataContext = ViewModel;
        }
    }
}

/*
 * A dialog window that wraps a title and an ISpecialVariableItemConfigurationData in a
 * SpecialVariableConfigurationDataViewModel, which becomes the data context for all of the
 * window's bindings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PrivaLor.WpfHelper.MahApps;
using Syncfusion.Windows.Tools.Controls;

namespace SolidQueue.UI
{
    /// <summary>
    /// Interaction logic for SpecialVariableConfigurationDataWindow.xaml.
    /// </summary>
    public partial class SpecialVariableConfigurationDataWindow : MetroWindowThemed
    {
        #region Properties
        internal SpecialVariableConfigurationDataViewModel ViewModel { get; }
        #endregion
        #region Constructors
        public SpecialVariableConfigurationDataWindow(string title, ISpecialVariableItemConfigurationData data)
        {
            // The null check runs before InitializeComponent, so no window content is built when
            // data is missing.
            if (data == null) throw new ArgumentNullException(nameof(data));

            InitializeComponent();

            ViewModel = new SpecialVariableConfigurationDataViewModel(title, data);
            DataContext = ViewModel;
        }
        #endregion
    }
}

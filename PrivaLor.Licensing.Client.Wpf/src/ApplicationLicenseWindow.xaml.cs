/*
 * Window that builds its view model from itself and the given product name, so the view model can
 * both expose the name and close the window, and uses it as data context.
 */
using System.Windows;
using PrivaLor.Licensing.Client.Wpf.ViewModels;
using PrivaLor.WpfHelper.MahApps;

namespace PrivaLor.Licensing.Client.Wpf;

/// <summary>
/// Interaction logic for ApplicationLicenseWindow.xaml
/// </summary>
public partial class ApplicationLicenseWindow : MetroWindowThemed
{
    public ApplicationLicenseWindow(string productName)
    {
        InitializeComponent();
        ViewModel = new ApplicationLicenseWindowViewModel(this, productName);
        DataContext = ViewModel;
    }

    internal ApplicationLicenseWindowViewModel ViewModel { get; }
}

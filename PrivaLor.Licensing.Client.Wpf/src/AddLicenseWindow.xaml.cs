/*
 * Window that builds its view model with a reference to itself, so the view model's success
 * callback can close it, and uses that view model as its data context.
 */
using System.Windows;
using PrivaLor.Licensing.Client.Wpf.ViewModels;
using PrivaLor.WpfHelper.MahApps;

namespace PrivaLor.Licensing.Client.Wpf;

/// <summary>
/// Interaction logic for AddLicenseWindow.xaml
/// </summary>
public partial class AddLicenseWindow : MetroWindowThemed
{
    public AddLicenseWindow()
    {
        InitializeComponent();
        ViewModel = new AddLicenseWindowViewModel(this);
        DataContext = ViewModel;
    }

    internal AddLicenseWindowViewModel ViewModel { get; }
}

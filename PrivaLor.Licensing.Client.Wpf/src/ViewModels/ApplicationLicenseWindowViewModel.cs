/*
 * Holds the product name passed in and a success callback that ignores the license it receives and
 * closes the window given to the constructor.
 */
using PrivaLor.Licensing.Core.Interfaces;
using System.Windows;

namespace PrivaLor.Licensing.Client.Wpf.ViewModels;

internal class ApplicationLicenseWindowViewModel
{
    public ApplicationLicenseWindowViewModel(Window window, string productName)
    {
        AddLicenseSuccessAction = (ILicenseFile license) =>
        {
            window.Close();
        };

        ProductName = productName;
    }

    public Action<ILicenseFile> AddLicenseSuccessAction { get; }

    public string ProductName { get; }
}

/*
 * Supplies a success callback that ignores the license passed to it and closes the window given to
 * the constructor.
 */
using PrivaLor.Licensing.Core.Interfaces;
using System.Windows;

namespace PrivaLor.Licensing.Client.Wpf.ViewModels;

internal class AddLicenseWindowViewModel
{
    public AddLicenseWindowViewModel(Window window)
    {
        AddLicenseSuccessAction = (ILicenseFile license) =>
        {
            window.Close();
        };
    }

    public Action<ILicenseFile> AddLicenseSuccessAction { get; }
}

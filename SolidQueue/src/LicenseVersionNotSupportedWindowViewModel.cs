/*
 * Backs a window that offers a license transfer and a website link: one command opens the transfer
 * window modally over the given window, and the other opens a URL.
 */
using PrivaLor.WpfHelper;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace SolidQueue
{
    internal class LicenseVersionNotSupportedWindowViewModel : ViewModelBase
    {
        ICommand _transferLicenseCommand; public ICommand TransferLicenseCommand => this._transferLicenseCommand ?? (this._transferLicenseCommand = new RelayCommand<Window>(window =>
        {
            Window transferLicenseWindow = new TransferLicenseWindow();
            transferLicenseWindow.Owner = window;
            transferLicenseWindow.ShowDialog();
        }));
        /// <summary>
        /// UseShellExecute lets the shell open the URL with its default handler instead of starting
        /// it as an executable.
        /// </summary>
        ICommand _openWebsiteCommand; public ICommand OpenWebsiteCommand => this._openWebsiteCommand ?? (this._openWebsiteCommand = new RelayCommand<string>(url => Process.Start(new ProcessStartInfo(url) { UseShellExecute = true })));
    }
}

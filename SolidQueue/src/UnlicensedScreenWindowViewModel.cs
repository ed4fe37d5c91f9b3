/*
 * Supplies callbacks that close the unlicensed screen when a usable license is added, plus a
 * command that opens a link through the system shell. A fixed license closes the screen only if it
 * matches the product name, while any floating server configuration closes it.
 */
using PrivaLor.Licensing.Core.Interfaces;
using PrivaLor.Licensing.Floating.Client;
using PrivaLor.WpfHelper;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace SolidQueue
{
    internal class UnlicensedScreenWindowViewModel : ViewModelBase
    {
        #region Constructors

        public UnlicensedScreenWindowViewModel(Window window, string productName)
        {
            AddedFixedLicenseAction = new (license => 
            { 
                if (license != null)
                {
                    // The name comparison ignores case; a fixed license for another product, or a
                    // license that is not fixed, leaves the window open.
                    if (license.ProductName.Equals(productName, StringComparison.OrdinalIgnoreCase) && license.IsFixed())
                    {
                        window.Close();
                    }
                }
            });

            AddedFloatingLicenseAction = new(floatingLicenseServerConfiguration =>
            {
                window.Close();
            });
        }

        #endregion

        #region Properties

        public Action<ILicenseFile> AddedFixedLicenseAction { get; }
        public Action<FloatingLicenseServerConfiguration> AddedFloatingLicenseAction { get; }

        #endregion

        #region Commands

        private ICommand _openWebsiteCommand;
        public ICommand OpenWebsiteCommand
        {
            get => _openWebsiteCommand ??= new RelayCommand<string>(new Action<string>((url) =>
            {
                var psi = new ProcessStartInfo(url)
                {
                    UseShellExecute = true
                };
                // UseShellExecute lets a URL string open through the shell instead of being
                // started as a program.
                Process.Start(psi);
            }));
        }

        #endregion
    }
}

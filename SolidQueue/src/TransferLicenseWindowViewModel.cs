/*
 * Supplies two delegates to a license transfer window: a check run before activating a new license
 * key, and an action run after success. The check asks the server about the key, refuses it when
 * all activations are used, requires a current valid local license, and returns that license to
 * the server. Each step that fails ends the check with false and a message. On success the
 * application starts a new copy of itself and exits.
 */
using Microsoft.Extensions.DependencyInjection;
using PrivaLor.Licensing.Client;
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.Core.Interfaces;
using PrivaLor.Licensing.HttpClient.Services;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;
using PrivaLor.WpfHelper;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;

namespace SolidQueue
{
    internal class TransferLicenseWindowViewModel : ViewModelBase
    {
        public TransferLicenseWindowViewModel()
        {
            SuccessAction = new (license =>
            {
                Process.Start(Process.GetCurrentProcess().MainModule.FileName); // Restart application
                // Exit follows immediately, so the new process takes over and nothing after the
                // restart runs here.
                Environment.Exit(0);
            });

            PreActivationFunc = new (async (licenseKey) => 
            {
                // The service host is built each time the check runs, before any service is
                // requested.
                ServiceHolder.BuildHost();
                var productLicenseService = ServiceHolder.Services.GetService<IProductLicenseService>();                

                // Check with the server regarding the license key
                var retrieveServerLicenseResponse = await productLicenseService.GetServerLicense(licenseKey);
                if (!retrieveServerLicenseResponse.IsSuccessCode)
                {
                    return (false, retrieveServerLicenseResponse.ResponseCase.ToString());
                }

                // Check for activations
                var serverLicense = retrieveServerLicenseResponse.Content;
                // For example, 3 current activations of 3 allowed fails, while 2 of 3 passes.
                if (serverLicense.CurrentActivations >= serverLicense.Activations)
                {
                    return (false, "License is already activated on other machine(s) and has no remaining activations");
                }

                // Confirm there is a valid current license
                var applicationLicensing = new ApplicationLicensing();
                LicenseCheckResult result = await applicationLicensing.CheckForAvailableLicenseAsync(Program.LicensedProductName);
                if (result.LicenseFile == null)
                {
                    return (false, "No currently valid license");
                }

                // Return the current license to the server
                var returnResponse = await productLicenseService.ReturnLicenseById(result.LicenseFile.Id);
                if (returnResponse.IsSuccessCode)
                {
                    // An empty result text marks success.
                    return (true, string.Empty);
                }
                else
                {
                    return (false, returnResponse.ToString());
                }
            });
        }

        public Action<ILicenseFile> SuccessAction { get; }
        public Func<Guid, Task<(bool Success, string ResultText)>> PreActivationFunc { get; }
    }
}

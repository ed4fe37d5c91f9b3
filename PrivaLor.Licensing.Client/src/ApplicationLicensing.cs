/*
 * Gives applications one object for license checks. Its constructor builds the shared host in
 * ServiceHolder if none exists yet and takes the licensing service from that host's container.
 * Each public method then awaits the matching service call with its arguments unchanged. Omitted
 * version numbers and floating server configuration are passed on as null.
 */
namespace PrivaLor.Licensing.Client;

using PrivaLor.Licensing.Floating.Client;
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;
using PrivaLor.Licensing.HttpClient.Services.Services.ApplicationLicensing;

using Microsoft.Extensions.DependencyInjection;

public class ApplicationLicensing
{
    private readonly IApplicationLicensingService _applicationLicensingService;

    public ApplicationLicensing()
    {
        // Initialize services
        ServiceHolder.BuildHost();
        // GetRequiredService throws if no implementation is registered, so a missing registration
        // fails here at construction rather than at the first license check.
        _applicationLicensingService =  ServiceHolder.Services.GetRequiredService<IApplicationLicensingService>();
    }

    public async Task<LicenseCheckResult> CheckForAvailableLicenseAsync(string productName, int? majorVersion = null, int? minorVersion = null, FloatingLicenseServerConfiguration configuration = null)
    {
        return await _applicationLicensingService.CheckForAvailableLicense(productName, majorVersion, minorVersion, configuration);
    }
    
    public async Task<LicenseCheckResult> IsFloatingProductLicensedAsync(string productName, int? majorVersion = null, int? minorVersion = null, FloatingLicenseServerConfiguration configuration = null)
    {
     return await _applicationLicensingService.IsFloatingProductLicensed(productName, majorVersion, minorVersion, configuration);
    }

    public async Task<LicenseCheckResult> IsFixedProductLicensedAsync(string productName, int? majorVersion = null, int? minorVersion = null)
    {
        return await _applicationLicensingService.IsFixedProductLicensed(productName, majorVersion, minorVersion);
    }  

    /// <summary>
    /// Unlike the check methods, this one takes only an identifier and returns the service's
    /// request response.
    /// </summary>
    public async Task<LicenseRequestResponse> RefreshOrActivateLicense(Guid id)
    {
        return await _applicationLicensingService.RefreshOrActivateLicense(id);
    }
}

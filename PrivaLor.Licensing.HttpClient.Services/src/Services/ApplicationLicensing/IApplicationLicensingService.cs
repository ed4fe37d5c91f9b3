/*
 * Decides whether a product is licensed, either through a fixed local license or through a
 * floating license server, with an optional major and minor version limit.
 */
using System.Threading.Tasks;
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation;

namespace PrivaLor.Licensing.HttpClient.Services.Services.ApplicationLicensing;

public interface IApplicationLicensingService
{
    Task<LicenseCheckResult> CheckForAvailableLicense(
        string productName,
        int? majorVersion = null,
        int? minorVersion = null,
        Floating.Client.FloatingLicenseServerConfiguration? configuration = null);

    Task<LicenseCheckResult> IsFixedProductLicensed(
        string productName,
        int? majorVersion = null,
        int? minorVersion = null);

    Task<LicenseCheckResult> IsFloatingProductLicensed(
        string productName,
        int? majorVersion = null,
        int? minorVersion = null,
        Floating.Client.FloatingLicenseServerConfiguration? configuration = null);

    /// <summary>
    /// Works on a license Guid, unlike the checks above, which find a license by product name.
    /// </summary>
    Task<LicenseRequestResponse> RefreshOrActivateLicense(Guid id);
}

/*
 * Decides whether a product is licensed on this machine, checking locally stored fixed licenses
 * first and a floating license server second. A fixed license is validated locally. When its
 * refresh date is close, implausibly far ahead, or the license fails validation, it is refreshed
 * through the product license service, which switches to activation when the server reports the
 * license was never activated. Server outcomes become LicenseCheckCode values, and a Disabled or
 * Expired answer also returns the license to the server. Each floating check builds a new server
 * client from the given configuration or the stored one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.Core.Enums;
using PrivaLor.Licensing.Core.Exceptions;
using PrivaLor.Licensing.Core.Interfaces;
using PrivaLor.Licensing.Core.Validation;
using PrivaLor.Licensing.Floating.Client;
using PrivaLor.Licensing.HttpClient.Services.Enums;
using PrivaLor.Licensing.HttpClient.Services.Models;
using PrivaLor.Licensing.HttpClient.Services.Services.LicenseValidation;
using LicenseRequestResponse = PrivaLor.Licensing.HttpClient.Services.Models.LicenseInformation.LicenseRequestResponse;

namespace PrivaLor.Licensing.HttpClient.Services.Services.ApplicationLicensing;

internal class ApplicationLicensingService : IApplicationLicensingService
{
    /// <summary>
    /// A valid license whose refresh date is fewer than this many days away is refreshed: 5 days
    /// away triggers a refresh, while 10 or more does not.
    /// </summary>
    private const int NEEDS_REFRESH_WITHIN_DAYS = 10;
    /// <summary>
    /// A refresh date more than this many days ahead is not trusted, so such a license goes to the
    /// server as well.
    /// </summary>
    private const int REFRESH_DATE_SHOULD_NEVER_BE_LONGER_THAN = 60;

    private IProductLicenseService _productLicenseService;
    private ILogger<ApplicationLicensingService> _logger;
    private IMachineIdentificationService _machineIdentificationService;
    private ILicenseValidationService _licenseValidationService;

    public ApplicationLicensingService(IProductLicenseService productLicenseService, IMachineIdentificationService machineIdentificationService, ILicenseValidationService licenseValidationService, ILogger<ApplicationLicensingService> logger)
    {
        _productLicenseService = productLicenseService;
        _logger = logger;
        _licenseValidationService = licenseValidationService;
        _machineIdentificationService = machineIdentificationService;
    }

    /// <summary>
    /// A fixed license is checked first; when there is none, a floating license is asked of the
    /// floating server (the stored configuration when none is given).
    /// </summary>
    public async Task<LicenseCheckResult> CheckForAvailableLicense(string productName, int? majorVersion = null, int? minorVersion = null, FloatingLicenseServerConfiguration? configuration = null)
    {

        LicenseCheckResult fixedProductCheckResult = await IsFixedProductLicensed(productName, majorVersion, minorVersion);
        // Only a found license ends the check here. Any fixed-check failure, including an invalid
        // server answer, is discarded and the floating result is returned instead.
        if (fixedProductCheckResult.LicenseFile != null)
        {
            return fixedProductCheckResult;
        }
        return await IsFloatingProductLicensed(productName, majorVersion, minorVersion, configuration);
    }

    public async Task<LicenseCheckResult> IsFixedProductLicensed(string productName, int? majorVersion = null, int? minorVersion = null)
    {
        if (string.IsNullOrWhiteSpace(productName))
        {
            throw new ArgumentNullException(nameof(productName));
        }
        IEnumerable<ILicenseFile> localLicenses = await _productLicenseService.GetLocalLicenses();
        // Product names are matched case-insensitively and only fixed licenses are kept, while the
        // unfiltered list is the one tested for emptiness below.
        List<ILicenseFile> fixedLicenses = localLicenses.Where(l => l.ProductName.Equals(productName, StringComparison.OrdinalIgnoreCase) && l.IsFixed()).ToList();
        // With no local licenses at all the result carries no message. Licenses that exist but
        // include none fixed for this product skip the loop and end in "License not found".
        if (!localLicenses.Any())
        {
            return new LicenseCheckResult(null, LicenseCheckCode.ErrorRetrievingLicense, null);
        }

        // Every path inside the try returns, so only the first license that is handled without
        // throwing decides the result; an exception is logged and the next match is tried.
        foreach (ILicenseFile license in fixedLicenses)
        {
            try
            {
                LicenseValidationResult validator = _licenseValidationService.Validate(license, majorVersion, minorVersion);

                // We do it as an and here so that for version updates once the license is valid, 
                // the AppLicensing services return the valid license rather than timing out which will trigger a timeout for a resource intensive license check.
                if (validator.IsValid)
                {
                    // Both bounds must hold to skip the network. A refresh date 30 days ahead
                    // passes, since 30 <= 60 and 30 >= 10, so the local license is returned; 5 or
                    // 90 days ahead falls through to a refresh.
                    if (license.RefreshDate <= DateTime.Now.AddDays(REFRESH_DATE_SHOULD_NEVER_BE_LONGER_THAN))
                    {
                        double daysUntilRefresh = (license.RefreshDate - DateTime.Now).TotalDays;
                        if (daysUntilRefresh >= NEEDS_REFRESH_WITHIN_DAYS)
                        {
                            return new LicenseCheckResult(license, LicenseCheckCode.Success, null);
                        }
                    }
                }

                // A successful refresh or activation also rewrites the stored license file inside
                // the product license service.
                LicenseRequestResponse response = await RefreshOrActivateLicense(license.License.Id);

                if (response.IsSuccessCode)
                {
                    validator = _licenseValidationService.Validate(response.Content, majorVersion, minorVersion);
                    return validator.IsValid
                        ? new LicenseCheckResult(response.Content, LicenseCheckCode.Success)
                        : new LicenseCheckResult(null, LicenseCheckCode.HttpSuccessInvalidLicense, string.Join(", ", validator.GetValidationFailuresAsErrors()));
                }

                // On an unexpected server error the earlier local result decides: a license that
                // validated but was due for refresh is still accepted.
                if (response.ResponseCase.IsUnexpectedErrorCode)
                {
                    return validator.IsValid ? new LicenseCheckResult(license, LicenseCheckCode.Success) : new LicenseCheckResult(null, LicenseCheckCode.HttpLicenseError, response.ResponseCase.ToString());
                }

                // Returning the license also deletes its local copies before the invalid result is
                // reported.
                if (response.ResponseCase.Code == ResponseCode.Disabled
                    || response.ResponseCase.Code == ResponseCode.Expired)
                {
                    await _productLicenseService.ReturnLicenseById(license.Id);
                }

                return new LicenseCheckResult(null, LicenseCheckCode.HttpSuccessInvalidLicense, response.ResponseCase.ToString());
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to validate license");
            }
        }

        return new LicenseCheckResult(null, LicenseCheckCode.ErrorRetrievingLicense, "License not found");
    }

    public async Task<LicenseCheckResult> IsFloatingProductLicensed(string productName, int? majorVersion = null, int? minorVersion = null, FloatingLicenseServerConfiguration? configuration = null)
    {
        if (string.IsNullOrWhiteSpace(productName))
        {
            throw new ArgumentNullException(nameof(productName));
        }

        configuration ??= FloatingLicenseServerConfiguration.Load();
        if (string.IsNullOrWhiteSpace(configuration.ServerName))
        {
            //No configuration value for a floating license.
            return new LicenseCheckResult(null, LicenseCheckCode.ErrorRetrievingLicense);
        }
        FloatingLicenseServerClient floatingLicenseServerClient = new(configuration.ServerName, configuration.PortNumber, _machineIdentificationService);
        FloatingLicenseRequest licenseRequest = new(productName, _machineIdentificationService.DeviceId, majorVersion, minorVersion);
        return await floatingLicenseServerClient.CheckOutLicenseAsync(licenseRequest).ConfigureAwait(false);
    }

    /// <summary>
    /// Activation is tried only when the refresh answer is NotActivated; every other refresh
    /// outcome is passed back unchanged.
    /// </summary>
    public async Task<LicenseRequestResponse> RefreshOrActivateLicense(Guid id)
    {
        LicenseRequestResponse refreshLicenseResult = await _productLicenseService.RefreshLicenseById(id);
        if (refreshLicenseResult.ResponseCase.Code == ResponseCode.NotActivated)
        {
            return await _productLicenseService.ActivateLicenseById(id);
        }
        return refreshLicenseResult;
    }
}

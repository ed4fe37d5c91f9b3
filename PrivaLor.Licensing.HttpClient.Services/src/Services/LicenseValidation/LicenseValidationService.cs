/*
 * Validates a license file by passing its inner license, this machine's identification service and
 * the requested major and minor versions to the core ValidateLicense extension. Any machine or
 * version check made there therefore sees this machine's identity. The injected identification
 * service is its only state.
 */
using Microsoft.Extensions.Logging;
using PrivaLor.Licensing.Core;
using PrivaLor.Licensing.Core.Enums;
using PrivaLor.Licensing.Core.Exceptions;
using PrivaLor.Licensing.Core.Extensions;
using PrivaLor.Licensing.Core.Interfaces;
using PrivaLor.Licensing.Core.Validation;
using PrivaLor.Licensing.HttpClient.Services.Extensions;

namespace PrivaLor.Licensing.HttpClient.Services.Services.LicenseValidation;

internal class LicenseValidationService : ILicenseValidationService
{
    private readonly IMachineIdentificationService _machineIdentificationService;

    public LicenseValidationService(IMachineIdentificationService machineIdentificationService)
    {
        _machineIdentificationService = machineIdentificationService;
    }

    public LicenseValidationResult Validate(ILicenseFile licenseFile, int? majorVersion, int? minorVersion)
    {
        return licenseFile.License.ValidateLicense(_machineIdentificationService, majorVersion, minorVersion);
    }
}

/*
 * Validates a license file against an optional major and minor version.
 */
using PrivaLor.Licensing.Core.Interfaces;
using PrivaLor.Licensing.Core.Validation;

namespace PrivaLor.Licensing.HttpClient.Services.Services.LicenseValidation;

internal interface ILicenseValidationService
{
    LicenseValidationResult Validate(ILicenseFile licenseFile, int? majorVersion, int? minorVersion);
}

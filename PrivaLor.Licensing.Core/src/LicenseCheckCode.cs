/*
 * Results of a license check; explicit numbers keep each code's value fixed when members are
 * added.
 */
namespace PrivaLor.Licensing.Core;

public enum LicenseCheckCode
{
    Success = 0,
    NotFound = 1,
    Invalid = 2,
    NeedsRefreshButEncounteredServerError = 3,
    SetupError = 4,
    LicenseConflict = 5,
    ErrorRetrievingLicense = 6,
    HttpSuccessInvalidLicense = 7,
    HttpLicenseError = 8
}

/*
 * Turns a license check result code into a readable message by matching it in a single switch
 * expression, with a catch-all arm for values outside the defined ones.
 */
namespace PrivaLor.Licensing.Core;

public static class LicenseCheckCodeExtensions
{
    /// <summary>
    /// The method never throws. Every value, defined or not, yields a string, so callers can show
    /// it without checking the code first.
    /// </summary>
    public static string GetMessage(this LicenseCheckCode code)
    {
        // Undefined values fall through, e.g. (LicenseCheckCode)7 gives "Unknown error [7]".
        return code switch
        {
            LicenseCheckCode.Success => "License was validated successfully",
            LicenseCheckCode.NotFound => "License not found",
            LicenseCheckCode.Invalid => "License is not valid",
            LicenseCheckCode.NeedsRefreshButEncounteredServerError => "Local license is not valid, failed to refresh license from server",
            LicenseCheckCode.SetupError => "Could not get a reply from the floating license server",
            LicenseCheckCode.LicenseConflict => "The floating license server did not give a valid license",
            LicenseCheckCode.ErrorRetrievingLicense => "Error retrieving license",
            LicenseCheckCode.HttpSuccessInvalidLicense => "License received from server is not valid",
            LicenseCheckCode.HttpLicenseError => "License server returned an error",
            _ => $"Unknown error [{code}]"
        };
    }
}

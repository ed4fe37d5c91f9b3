namespace PrivaLor.Licensing.Core;

public static class LicenseCheckCodeExtensions
{
    public static string GetMessage(this LicenseCheckCode code)
    {
        // Undefined values fall through, e.g. (LicenseCheckCode)7 gives "Unknown error [7]".
        return code switch
        {
            LicenseCheckCode.Success => "License was validated successfully",
            LicenseCheckCode.NotFound => "License not found",
            LicenseCheckCode.Invalid => "License is not valid",
            LicenseCheckCode.NeedsRefreshButEncounteredServerError => "Local license is not valid, failed to refresh license from server",
            _ => $"Unknown error [{code}]"
        };
    }
}

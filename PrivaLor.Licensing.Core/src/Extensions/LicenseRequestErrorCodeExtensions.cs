/*
 * Maps each license request error code to a fixed English message for display. A switch expression
 * with a fallback arm means any value, including one cast from an unlisted integer, still yields a
 * string.
 */
using PrivaLor.Licensing.Core.Enums;

namespace PrivaLor.Licensing.Core.Extensions;

public static class LicenseRequestErrorCodeExtensions
{
    /// <summary>
    /// Undefined codes fall back to the code itself, e.g. "Error code '9'".
    /// </summary>
    public static string GetErrorMessage(this LicenseRequestErrorCode errorCode)
    {
        // NotActivated has the same value as DeviceNotActivated, so it matches that arm and gets
        // the same message. The arms test values, not names.
        return errorCode switch
        {
            LicenseRequestErrorCode.Expired => "The license has expired",
            LicenseRequestErrorCode.Disabled => "The license has been disabled",
            LicenseRequestErrorCode.DeviceNotActivated => "This machine does not have an activation registered against it",
            LicenseRequestErrorCode.MaxActivations => "The activations for this license are in use by other machine(s). Please de-activate another machine to be able to activate this machine.",
            LicenseRequestErrorCode.NoPreviousDeviceIdForClient => "This machine has no previous device id to refresh the license with",
            LicenseRequestErrorCode.LicenseBoundToDifferentMachine => "The license is bound to a different machine",
            _ => $"Error code '{errorCode}'"
        };
    }
}

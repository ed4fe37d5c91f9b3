namespace PrivaLor.Licensing.Core;

/// <summary>
/// Values are explicit, so reordering members keeps their numbers.
/// </summary>
public enum LicenseCheckCode
{
    Success = 0,
    NotFound = 1,
    Invalid = 2,
    NeedsRefreshButEncounteredServerError = 3
}

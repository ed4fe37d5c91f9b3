namespace PrivaLor.Licensing.Core.Enums;

/// <summary>
/// Values are implicit (0 to 3), so inserting a member renumbers the ones after it.
/// </summary>
public enum LicenseRequestErrorCode
{
    Expired,
    Disabled,
    DeviceNotActivated,
    MaxActivations
}

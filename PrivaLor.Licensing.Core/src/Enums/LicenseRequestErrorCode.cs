namespace PrivaLor.Licensing.Core.Enums;

/// <summary>
/// Values are implicit (0 to 5), so inserting a member renumbers the ones after it.
/// </summary>
public enum LicenseRequestErrorCode
{
    Expired,
    Disabled,
    DeviceNotActivated,
    MaxActivations,
    NoPreviousDeviceIdForClient,
    LicenseBoundToDifferentMachine,
    NotActivated = DeviceNotActivated
}

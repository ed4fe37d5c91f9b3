using DeviceId;

namespace PrivaLor.Licensing.Core;

public partial class MachineIdentificationService
{
    /// <summary>
    /// The id of the old method: the default components plus the system drive's serial number.
    /// Blank where those components cannot be read (any system other than Windows).
    /// </summary>
    [Obsolete("Use the new Device Id method: LoadDeviceId. This method included the system drive serial")]
    public string DeviceIdWithSystemDriveSerialOldMethod => OperatingSystem.IsWindows()
        ? LoadDefaultDeviceId().OnWindows(windows => windows.AddSystemDriveSerialNumber()).UseFormatter(DeviceIdFormatters.DefaultV5).ToString()!
        : string.Empty;
}

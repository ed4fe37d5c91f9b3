/*
 * Identifies the current machine; license checks try DeviceId first, then the old-method id, whose
 * match requests a device id update.
 */
namespace PrivaLor.Licensing.Core;

public interface IMachineIdentificationService
{
    string MachineName { get; }
    string DeviceId { get; }

    // Kept here for backwards compability
    [Obsolete("Use the new Device Id method: LoadDeviceId. This method included the system drive serial")]
    string DeviceIdWithSystemDriveSerialOldMethod { get; }
}
